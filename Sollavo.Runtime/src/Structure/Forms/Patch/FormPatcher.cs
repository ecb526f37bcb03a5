/*
 * Builds and applies patch archives between two zip archives of form files. CreatePatch walks the
 * modified archive and writes three kinds of entry into an output zip: added entries whole, a
 * ".patch" entry holding a diff-match-patch text patch or a binary patch for each changed entry,
 * and an empty ".delete" marker for each entry found only in the original. ApplyPatch reads those
 * entries back in one of two ways. The zip overload stages every change in one update on the
 * original archive and abandons it if a patch fails. The dictionary overload runs patches as
 * parallel tasks and hands back a snapshot on failure. Text versus binary handling is chosen by
 * extension (.xml, .txt) on both sides, so creation and application always pick the same method
 * for an entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Storage.Zip.DataSource;
using IGSollavo = Sollavo.Core.Diagnostics;

namespace Sollavo.Runtime.Structure.Forms.Patch
{
    public class FormPatcher
    {
        #region Public static variables/properties

        /// <summary>
        /// Receives a trace line for every added, patched, deleted or unchanged entry, plus
        /// warnings and errors while applying.
        /// </summary>
        public IGSollavo.ILog Log { get; private set; }
        /// <summary>
        /// Suffix appended to an entry name to carry its patch; the applier finds it with
        /// Path.GetExtension, case-insensitively.
        /// </summary>
        private const string PatchExt = ".patch";
        /// <summary>
        /// Suffix of an empty marker entry whose name alone says which original entry to remove.
        /// </summary>
        private const string DeleteExt = ".delete";

        #endregion

        #region Constructors

        public FormPatcher()
            : this(null)
        {
        }

        public FormPatcher(IGSollavo.ILog log)
        {
            // The parameterless constructor passes null, so it ends up with a log created by
            // LogFactory for this type.
            Log = log ?? LogFactory.Create<FormPatcher>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The whole patch is built in memory first, so outputFile is only written once CreatePatch
        /// returns without throwing.
        /// </summary>
        public void CreatePatch(string originalFmz, string modifiedFmz, string outputFile)
        {
            using (var ms = new MemoryStream())
            {
                CreatePatch(originalFmz, modifiedFmz, ms);
                File.WriteAllBytes(outputFile, ms.ToArray());
            }
        }

        public void CreatePatch(string originalFmz, string modifiedFmz, Stream outputStream)
        {
            // Both source archives are opened from their paths and disposed after the patch is
            // written; the output stream is handed on unchanged.
            using (var originalZip = new ZipFile(originalFmz))
            using (var modifiedZip = new ZipFile(modifiedFmz))
                CreatePatch(originalZip, modifiedZip, outputStream);
        }

        public void CreatePatch(ZipFile originalZip, ZipFile modifiedZip, Stream outputStream)
        {
            DiffMatchPatch.diff_match_patch dmp = new DiffMatchPatch.diff_match_patch();

            // All additions go into one update on the output zip; the update is committed and
            // reopened whenever a patch's size has to be checked.
            ZipFile outputZip = ZipFile.Create(outputStream);
            outputZip.BeginUpdate();
            // Only non-directory entries of the modified archive are visited, so empty directories
            // are not carried into the patch.
            foreach (ZipEntry entry in modifiedZip)
            {
                if (!entry.IsDirectory)
                {
                    // Lookup is by exact entry name, so a renamed entry shows up as an added file
                    // here plus a delete marker in the second loop.
                    ZipEntry originalEntry = originalZip.GetEntry(entry.Name);

                    // "Sollavo.Hashes" is always copied whole, even when it exists in both
                    // archives, so no diff is ever made for it.
                    if (originalEntry == null || entry.Name.Equals("Sollavo.Hashes"))
                    {
                        // file was added or is the special Sollavo.Hashes file
                        Stream s = modifiedZip.GetInputStream(entry);
                        // The added entry is copied whole into memory and stored under its own
                        // name, which the applier treats as an add or replace.
                        MemoryStream ms = new MemoryStream();
                        s.CopyTo(ms);
                        outputZip.Add(new StreamDataSource(ms), entry.Name);
                        Log.Trace("Create Patch: added new file '{0}'".FormatWith(entry.Name));
                    }
                    else
                    {
                        // For example "Forms/Main.xml" gets its patch stored as
                        // "Forms/Main.xml.patch".
                        string patchName = entry.Name + PatchExt;
                        bool patchFound = false;
                        if (IsTextFile(entry.Name))
                        {
                            string originalText, modifiedText;
                            // Both versions are read fully as strings; the dictionary applier
                            // later decodes the original bytes as UTF-8.
                            using (var reader = new StreamReader(originalZip.GetInputStream(originalEntry)))
                                originalText = reader.ReadToEnd();

                            using (var reader = new StreamReader(modifiedZip.GetInputStream(entry)))
                                modifiedText = reader.ReadToEnd();

                            List<DiffMatchPatch.Patch> patches = null;
                            // patch_make diffs the two strings and patch_toText serialises the
                            // hunks, giving an empty string when the texts are equal.
                            patches = dmp.patch_make(originalText, modifiedText);

                            string patchText = dmp.patch_toText(patches);

                            // A blank patch means no change, so nothing is written and the applier
                            // leaves the original entry as it is.
                            if (!string.IsNullOrWhiteSpace(patchText))
                            {
                                patchFound = true;
                                outputZip.Add(new TextDataSource(patchText), patchName);
                                Log.Trace("Create Patch: patch for text file '{0}'".FormatWith(patchName));
                            }
                            else
                                Log.Trace("Create Patch: no differences in file '{0}'".FormatWith(patchName));
                        }
                        else
                        {
                            // Binary entries are read completely into arrays so they can be
                            // compared and handed to BinaryPatchUtility.
                            byte[] originalBytes, modifiedBytes = null;
                            using (BinaryReader reader = new BinaryReader(originalZip.GetInputStream(originalEntry)))
                                originalBytes = ReadAllBytes(reader);

                            using (BinaryReader reader = new BinaryReader(modifiedZip.GetInputStream(entry)))
                                modifiedBytes = ReadAllBytes(reader);

                            // The byte-by-byte check only runs when lengths match; entries of
                            // different length always get a patch, e.g. 10 vs 12 bytes.
                            if (originalBytes.Length == modifiedBytes.Length)
                            {
                                bool difference = false;
                                for (int i = 0; i < originalBytes.Length; i++)
                                {
                                    if (originalBytes[i] != modifiedBytes[i])
                                    {
                                        difference = true;
                                        break;
                                    }
                                }
                                if (!difference)
                                {
                                    Log.Trace("Create Patch: no differences in file '{0}'".FormatWith(patchName));
                                    // Identical entries are skipped entirely, which also skips the
                                    // size check below because no patch entry exists.
                                    continue;
                                }
                            }

                            MemoryStream ms = new MemoryStream();
                            // BinaryPatchUtility.Create writes the patch of originalBytes to
                            // modifiedBytes into ms, which is then stored as the entry.
                            BinaryPatchUtility.Create(originalBytes, modifiedBytes, ms);
                            patchFound = true;
                            outputZip.Add(new StreamDataSource(ms), patchName);
                            Log.Trace("Create Patch: patch for binary file '{0}'".FormatWith(patchName));
                        }

                        if (patchFound)
                        {
                            // check to see if the patch is larger than the modified file
                            outputZip.CommitUpdate();
                            outputZip.BeginUpdate();
                            ZipEntry patchEntry = outputZip.GetEntry(patchName);
                            // Compressed sizes are compared, e.g. a patch of 900 bytes against an
                            // entry of 800 loses, and so does a tie; the full entry is then stored
                            // under its own name instead.
                            if (patchEntry.CompressedSize >= entry.CompressedSize)
                            {
                                outputZip.Delete(patchEntry);
                                Stream s = modifiedZip.GetInputStream(entry);
                                MemoryStream ms = new MemoryStream();
                                s.CopyTo(ms);
                                outputZip.Add(new StreamDataSource(ms), entry.Name);
                                Log.Trace("Create Patch: patch '{0}' is larger than modified entry - file will be fully replaced instead".FormatWith(patchName));
                            }
                        }
                    }
                }
            }

            // add delete patches
            foreach (ZipEntry entry in originalZip)
            {
                if (!entry.IsDirectory)
                {
                    var modifiedEntry = modifiedZip.GetEntry(entry.Name);
                    // An entry with no counterpart gets an empty "<name>.delete" marker, e.g.
                    // "Forms/Old.xml.delete".
                    if (modifiedEntry == null)
                    {
                        // removed file
                        outputZip.Add(new TextDataSource(string.Empty), entry.Name + DeleteExt);
                        Log.Trace("Create Patch: marked '{0}' for deletion".FormatWith(entry.Name));
                    }
                }
            }

            // The final commit writes the delete markers and any entries staged since the last
            // size check.
            outputZip.CommitUpdate();
            outputZip.Close();
            Log.Trace("Create Patch: complete");
        }

        /// <summary>
        /// Patches a copy so originalFmz itself is never changed; on failure the copy is deleted,
        /// so resultFmz exists only after success.
        /// </summary>
        public bool ApplyPatchInto(string originalFmz, string patchPmz, string resultFmz)
        {
            Log.Trace("Apply Patch: From '{0}' to '{1}' using patch '{2}'".FormatWith(originalFmz, resultFmz, patchPmz));

            // Returns false before anything is copied, so no result file is created.
            if (!File.Exists(originalFmz))
            {
                Log.Error("Original FMZ '{0}' does not exist".FormatWith(originalFmz));
                return false;
            }

            // An existing resultFmz is overwritten by the copy.
            File.Copy(originalFmz, resultFmz, true);

            var outcome = ApplyPatch(resultFmz, patchPmz);

            if (!outcome)
                File.Delete(resultFmz);

            return outcome;
        }

        /// <summary>
        /// The named archive is updated in place; both archives are disposed afterwards.
        /// </summary>
        public bool ApplyPatch(string originalFmz, string patchPmz)
        {
            using (var originalZip = new ZipFile(originalFmz))
            using (var patchZip = new ZipFile(patchPmz))
                return ApplyPatch(originalZip, patchZip);
        }


        /// <summary>
        /// Works on a map of entry names to contents; the parameter is ref because on abort the
        /// caller's variable is pointed at the snapshot taken below.
        /// </summary>
        public bool ApplyPatch(ref Dictionary<string, byte[]> originalFile, Dictionary<string, byte[]> patchFile)
        {
            bool abort = false;
            // A shallow copy is enough: entries are only removed, added or replaced with new
            // arrays, never edited in place.
            var originalFileBeforePatching = new Dictionary<string, byte[]>(originalFile);

            // Text and binary patches are queued as tasks keyed by the target entry name, and
            // their results are written back only after the loop.
            TaskFactory taskFactory = new TaskFactory(TaskScheduler.Default);
            Dictionary<string, System.Threading.Tasks.Task<object[]>> textPatchQueue = new Dictionary<string, System.Threading.Tasks.Task<object[]>>();
            Dictionary<string, System.Threading.Tasks.Task<byte[]>> binaryPatchQueue = new Dictionary<string, System.Threading.Tasks.Task<byte[]>>();

            try
            {
                // perform patching on original file

                foreach (var patch in patchFile)
                {
                    // Keys ending in neither ".delete" nor ".patch" fall to the last branch and
                    // are stored as added or replacing entries.
                    var extension = Path.GetExtension(patch.Key);

                    // The last dot segment is stripped, e.g. "Forms/A.xml.delete" names
                    // "Forms/A.xml".
                    if (extension.EqualsIgnoreCase(DeleteExt))
                    {
                        // remove entry from original
                        var orphanEntry = patch.Key.Substring(0, patch.Key.LastIndexOf("."));

                        if (originalFile.ContainsKey(orphanEntry))
                        {
                            originalFile.Remove(orphanEntry);
                            Log.Trace("Apply Patch: Deleted '{0}'".FormatWith(orphanEntry));
                        }
                        else
                        {
                            Log.Warn("Apply Patch: '{0}' was marked for deletion, but does not exist.".FormatWith(orphanEntry));
                        }
                    }
                    else if (extension.EqualsIgnoreCase(PatchExt))
                    {
                        // find original entry and apply patch
                        var fileName = Path.GetFileName(patch.Key);
                        // The target name is rebuilt without ".patch", e.g. "Forms/A.xml.patch"
                        // gives pathName "Forms/" and name "A.xml", combined as "Forms/A.xml";
                        // with no folder pathName is empty.
                        int fileNameIndex = patch.Key.LastIndexOf(fileName);
                        var pathName = patch.Key.Substring(0, fileNameIndex);
                        var patchedFileNameWithoutExtension = Path.GetFileNameWithoutExtension(patch.Key);
                        var patchedKey = Path.Combine(pathName, patchedFileNameWithoutExtension);

                        // If only a differently cased key exists, e.g. "forms/a.xml", its bytes
                        // are moved under the patch's spelling, so the entry ends up renamed.
                        if (!originalFile.ContainsKey(patchedKey))
                        {
                            var originalKey = originalFile.Keys.FirstOrDefault(s => s.EqualsIgnoreCase(patchedKey));
                            if (originalKey != null)
                            {
                                originalFile[patchedKey] = originalFile[originalKey];
                                originalFile.Remove(originalKey);
                            }
                            else
                            {
                                Log.Warn("Apply Patch: '{0}' was marked for patch, but does not exist.".FormatWith(patchedFileNameWithoutExtension));
                                continue;
                            }
                        }

                        var patchBytes = patch.Value;
                        // The bytes are captured in per-iteration locals, so each task works on
                        // its own inputs.
                        var originalBytes = originalFile[patchedKey];

                        if (IsTextFile(patchedFileNameWithoutExtension))
                        {
                            var task = taskFactory.StartNew(() => GenerateTextPatchResults(patchBytes, originalBytes));

                            // A second patch mapping to the same key makes Add throw, and the
                            // outer catch turns that into an abort.
                            textPatchQueue.Add(patchedKey, task);
                        }
                        else
                        {
                            var task = taskFactory.StartNew(() => GenerateBinaryPatchResults(patchBytes, originalBytes));

                            binaryPatchQueue.Add(patchedKey, task);
                        }

                        // Logged when the patch is queued, before its result is known.
                        Log.Trace("Apply Patch: Patched '{0}'".FormatWith(patchedFileNameWithoutExtension));
                    }
                    else
                    {
                        // file added
                        originalFile[patch.Key] = patch.Value;
                        Log.Trace("Apply Patch: Added '{0}'".FormatWith(patch.Key));
                    }
                }

                // Results are collected only after every task has started, so the patches run
                // concurrently; a failing entry sets abort but the loop keeps going over the rest.
                foreach (var task in textPatchQueue)
                {
                    task.Value.Wait();

                    if (task.Value.Exception != null)
                    {
                        Log.Error("Apply Patch: Patch for '{0}' failed.  Aborting.".FormatWith(task.Key));
                        abort = true;
                        continue;
                    }

                    // patch_apply returns the new text and one flag per hunk; any false flag means
                    // a hunk could not be placed in the original text.
                    var result = (bool[])task.Value.Result[1];
                    if (result.Any(x => !x))
                    {
                        Log.Error("Apply Patch: Patch for '{0}' failed.  Aborting.".FormatWith(task.Key));
                        abort = true;
                        continue;
                    }

                    var patchedText = (string)task.Value.Result[0];
                    // Patched text is always stored as UTF-8 bytes.
                    originalFile[task.Key] = System.Text.Encoding.UTF8.GetBytes(patchedText);
                }

                foreach (var task in binaryPatchQueue)
                {
                    task.Value.Wait();

                    if (task.Value.Exception != null)
                    {
                        Log.Error("Apply Patch: Patch for '{0}' failed.  Aborting.".FormatWith(task.Key));
                        abort = true;
                        continue;
                    }

                    originalFile[task.Key] = task.Value.Result;
                }
            }
            catch (Exception)
            {
                // Any exception thrown while queuing or collecting aborts the whole patch.
                abort = true;
            }

            if (abort)
            {
                // revert the original file back to the stored bytes
                originalFile = originalFileBeforePatching;
                Log.Trace("Apply Patch: aborted");
            }
            else
                Log.Trace("Apply Patch: complete");

            return !abort;
        }

        /// <summary>
        /// Returns patch_apply's pair of text and flags; each call makes its own diff_match_patch,
        /// so concurrent tasks share no instance.
        /// </summary>
        private object[] GenerateTextPatchResults(byte[] patchBytes, byte[] originalBytes)
        {
            DiffMatchPatch.diff_match_patch dmp = new DiffMatchPatch.diff_match_patch();

            var originalText = System.Text.Encoding.UTF8.GetString(originalBytes);
            var patchText = System.Text.Encoding.UTF8.GetString(patchBytes);

            List<DiffMatchPatch.Patch> patches = dmp.patch_fromText(patchText);
            return dmp.patch_apply(patches, originalText);
        }

        private byte[] GenerateBinaryPatchResults(byte[] patchBytes, byte[] originalBytes)
        {
            MemoryStream outputStream = new MemoryStream();
            // Apply reads the original from a stream and gets the patch through a factory that
            // makes a fresh stream over patchBytes each time it is called.
            BinaryPatchUtility.Apply(new MemoryStream(originalBytes), () => new MemoryStream(patchBytes), outputStream);
            return outputStream.ToArray();
        }

        /// <summary>
        /// Case-insensitive, so "A.XML" counts as text.
        /// </summary>
        private static readonly HashSet<string> _textExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".xml", ".txt" };

        /// <summary>
        /// Unlike the dictionary overload, entries are patched one by one, and the first failure
        /// stops the loop.
        /// </summary>
        public bool ApplyPatch(ZipFile originalZip, ZipFile patchZip)
        {
            bool abort = false;

            DiffMatchPatch.diff_match_patch dmp = new DiffMatchPatch.diff_match_patch();

            // Every delete and add below is staged in this one update, so AbortUpdate can discard
            // them all together.
            originalZip.BeginUpdate();
            foreach (ZipEntry patchEntry in patchZip)
            {
                if (!patchEntry.IsDirectory)
                {
                    var extension = Path.GetExtension(patchEntry.Name);
                    byte[] inputBytes;

                    if (extension.EqualsIgnoreCase(DeleteExt))
                    {
                        // remove entry from original
                        var orphanEntry = patchEntry.Name.Substring(0, patchEntry.Name.LastIndexOf("."));
                        // Same name rule as creation: the marker name minus its last dot segment.
                        var entry = originalZip.GetEntry(orphanEntry);
                        if (entry == null)
                        {
                            Log.Warn("Apply Patch: '{0}' was marked for deletion, but does not exist.".FormatWith(orphanEntry));
                        }
                        else
                        {
                            originalZip.Delete(entry);
                            Log.Trace("Apply Patch: Deleted '{0}'".FormatWith(orphanEntry));
                        }

                        continue;
                    }
                    else if (extension.EqualsIgnoreCase(PatchExt))
                    {
                        try
                        {
                            // find original entry
                            var fileName = Path.GetFileName(patchEntry.Name);
                            int fileNameIndex = patchEntry.Name.LastIndexOf(fileName);
                            var pathName = patchEntry.Name.Substring(0, fileNameIndex);
                            var patchedFileName = Path.GetFileNameWithoutExtension(patchEntry.Name);
                            // Rebuilt as in the dictionary overload, e.g. "Forms/A.xml.patch"
                            // gives "Forms/A.xml".
                            var patchedEntryName = Path.Combine(pathName, patchedFileName);
                            var originalEntry = originalZip.GetEntry(patchedEntryName);
                            if (originalEntry == null)
                            {
                                Log.Warn("Apply Patch: '{0}' was marked for patch, but does not exist.".FormatWith(patchedFileName));
                                // A missing target is only warned about, and the remaining entries
                                // are still applied.
                                continue;
                            }

                            if (IsTextFile(patchedFileName))
                            {
                                string originalText, patchedText;
                                using (var reader = new StreamReader(originalZip.GetInputStream(originalEntry)))
                                    originalText = reader.ReadToEnd();

                                using (var reader = new StreamReader(patchZip.GetInputStream(patchEntry)))
                                    patchedText = reader.ReadToEnd();

                                List<DiffMatchPatch.Patch> patches = null;
                                patches = dmp.patch_fromText(patchedText);

                                object[] patchResults = dmp.patch_apply(patches, originalText);

                                // A single hunk that cannot be placed stops the loop and makes the
                                // whole update be discarded.
                                if (((bool[])patchResults[1]).Any(x => !x))
                                {
                                    Log.Error("Apply Patch: Patch for '{0}' failed.  Aborting.".FormatWith(patchedFileName));
                                    abort = true;
                                    break;
                                }

                                var processed = (string)patchResults[0];
                                // An entry is replaced by deleting it and adding new content under
                                // the same name.
                                originalZip.Delete(originalEntry.Name);
                                originalZip.Add(new TextDataSource(processed), originalEntry.Name);
                            }
                            else
                            {
                                byte[] patchBytes;
                                using (Stream stream = patchZip.GetInputStream(patchEntry))
                                    using (BinaryReader reader = new BinaryReader(stream))
                                        patchBytes = ReadAllBytes(reader);

                                byte[] originalBytes;
                                using (Stream stream = originalZip.GetInputStream(originalEntry))
                                    using (BinaryReader reader = new BinaryReader(stream))
                                        originalBytes = ReadAllBytes(reader);

                                MemoryStream outputStream = new MemoryStream();
                                // The binary result is collected in outputStream and stored as the
                                // new content of the entry.
                                BinaryPatchUtility.Apply(new MemoryStream(originalBytes), () => new MemoryStream(patchBytes), outputStream);
                                originalZip.Delete(originalEntry.Name);
                                originalZip.Add(new StreamDataSource(outputStream), originalEntry.Name);
                            }
                            Log.Trace("Apply Patch: Patched '{0}'".FormatWith(patchedFileName));
                            continue;
                        }
                        catch (Exception exc)
                        {
                            // The failing patch entry's name and the full exception are logged
                            // before the update is discarded.
                            Log.Error("Apply Patch: Patch for '{0}' failed with exception.  Aborting.\r\n{1}".FormatWith(patchEntry.Name, exc.ToString()));
                            abort = true;
                            break;
                        }
                    }
                    else
                    {
                        // file added
                        using (BinaryReader reader = new BinaryReader(patchZip.GetInputStream(patchEntry)))
                            inputBytes = ReadAllBytes(reader);

                        // An existing entry of the same name is removed first, which is how
                        // entries copied whole in place of an oversized patch replace their
                        // originals.
                        if (originalZip.GetEntry(patchEntry.Name) != null)
                        {
                            // if entry already exists, delete it first
                            originalZip.Delete(patchEntry.Name);
                        }
                        originalZip.Add(new StreamDataSource(new MemoryStream(inputBytes)), patchEntry.Name);
                        Log.Trace("Apply Patch: Added '{0}'".FormatWith(patchEntry.Name));
                    }
                }
            }

            // Nothing reaches the original archive unless the loop finished without setting abort.
            if (abort)
            {
                originalZip.AbortUpdate();
                Log.Trace("Apply Patch: aborted");
            }
            else
            {
                originalZip.CommitUpdate();
                Log.Trace("Apply Patch: complete");
            }

            // The patch archive is closed here on both the success and the abort path.
            patchZip.Close();

            return !abort;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads 4096-byte chunks until Read returns 0, so streams of unknown length are read
        /// completely.
        /// </summary>
        private static byte[] ReadAllBytes(BinaryReader reader)
        {
            using (var ms = new MemoryStream())
            {
                byte[] buffer = new byte[4096];
                int count;
                while ((count = reader.Read(buffer, 0, buffer.Length)) != 0)
                {
                    ms.Write(buffer, 0, count);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Only the last extension counts, so "Main.xml.patch" is not text; callers pass the name
        /// without ".patch".
        /// </summary>
        private static bool IsTextFile(string fileName)
        {
            var ext = Path.GetExtension(fileName);
            return _textExtensions.Contains(ext);
        }
        #endregion
    }
}
