/*
 * Reads the parts of one stored form master file for an expected FormMasterId through
 * CompressedFormMaster: the calculation form, the formula content and support streams,
 * presentation records, and hash validation results. Path overloads return null or empty results
 * for a missing file, open it through AtomicFileStream and pass the stream to the Stream overload.
 * Presentation comes either whole or as a root record whose sheets are filled in later by
 * ReadSheetPresentationRecord, using the stream source stored on the record. Validation recomputes
 * each listed entry's hash with StorageExtensions.GenerateHash and compares it with the XML in the
 * "Sollavo.Hashes" entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Records;
using Sollavo.Runtime.Structure.Forms.Masters.Storage.Streaming;
using Sollavo.Runtime.Structure.Forms.Static;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage 
{
    public class StoredFormMasterReader
    {
        #region Log

        private static readonly ILog Log = LogFactory.Create(LogTypes.Structure);

        #endregion

        /// <summary>
        /// The expected id; each CompressedFormMaster is built with it, and ReadCalcs checks the
        /// stored name and version against it.
        /// </summary>
        private readonly FormMasterId _id;

        public StoredFormMasterReader(FormMasterId id)
        {
            _id = id;
        }

        /// <summary>
        /// Set only by ReadCalcs and reflects its most recent call; it is false until then.
        /// </summary>
        public bool IsCorrupt { get; private set; }

        public IStaticCalcForm ReadCalcs(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            return ReadCalcs(AtomicFileStream.OpenRead(path, null, true, FileMode.Open));
        }

        public IStaticCalcForm ReadCalcs(Stream stream)
        {
            CompressedFormMaster zip = new CompressedFormMaster(_id, stream);
            // A corrupt archive and one without a form entry both return null; only IsCorrupt
            // tells the two apart.
            IsCorrupt = zip.IsCorrupt;
            if (IsCorrupt)
            {
                return null;
            }

            if (zip.GetFormStream() == null)
            {
                return null;
            }

            XmlStreamingStaticCalcForm calcs = new XmlStreamingStaticCalcForm(zip);
            FormMasterId storedId = calcs.Id;

            try
            {
                // When the "IgnoreStoredFormYear" preference is true, the stored id's Year is
                // overwritten with the expected year; any exception during this lookup is
                // swallowed and the year stays as stored.
                bool forceMatchIdYear = PreferenceRepository.Current.Metadata.GetValueOrDefault("IgnoreStoredFormYear", false).AsBool;
                if (forceMatchIdYear)
                {
                    storedId.Year = _id.Year;
                }
            }
            catch (Exception)
            {
            }

            // A stored id without a version becomes -1 and so never matches. _id.Version must have
            // a value or .Value throws. Example: expected "Abc" v3 matches stored "ABC" v3 because
            // the name comparison ignores case. Year and period are not compared.
            int version = storedId.Version != null ? (int)storedId.Version : -1;
            if ((_id.Version.Value != version || !_id.Name.EqualsIgnoreCase(storedId.Name)))
            {
                // The zip is disposed before the mismatch exception so it is not left open.
                zip.Dispose();
                throw new FileMismatchException("Calcs for {0} v{1} were found in {2}".FormatWith(storedId.Name, version, _id));
            }
            else
            {
                return calcs;
            }
        }

        public void Read(out MemoryStream contentStream, out MemoryStream supportStream, string path)
        {
            // A missing file yields two empty streams, the same result as a file that has neither
            // formula entry.
            if (!File.Exists(path))
            {
                contentStream = new MemoryStream();
                supportStream = new MemoryStream();
                return;
            }

            using (FileStream stream = AtomicFileStream.OpenRead(path,null, true, FileMode.Open))
            {
                Read(out contentStream, out supportStream, stream);
            }
        }

        public void Read(out MemoryStream contentStream, out MemoryStream supportStream, Stream stream)
        {
            // Both out streams are always non-null; an entry absent from the zip leaves its stream
            // empty.
            contentStream = new MemoryStream();
            supportStream = new MemoryStream();

            CompressedFormMaster zip = new CompressedFormMaster(_id, stream);
            Stream content = zip.GetFormulaContentStream();
            if (content != null)
            {
                contentStream.CopyFrom(content);
            }

            Stream support = zip.GetFormulaSupportStream();
            if (support != null)
            {
                supportStream.CopyFrom(support);
            }
        }

        public IFormPresentation ReadPresentation(string path, Func<bool> shouldReloadAllSheets)
        {
            if (!File.Exists(path))
            {
                return null;
            }
                     // The stream source reopens the file on demand for later per-sheet loads,
                     // while storageStream is used only for this read and is disposed when the
                     // method returns.
                     Func<Stream> streamSource = () => AtomicFileStream.OpenRead(path, null, true, FileMode.Open);
            using (Stream storageStream = AtomicFileStream.OpenRead(path, null, true, FileMode.Open))
            {
                return ReadPresentation(storageStream, streamSource, shouldReloadAllSheets);
            }
        }

        public IFormPresentation ReadPresentation(Stream stream, Func<Stream> streamSource)
        {
            return ReadPresentation(stream, streamSource, null);
        }

        private IFormPresentation ReadPresentation(Stream stream, Func<Stream> streamSource, Func<bool> shouldReloadAllSheets)
        {
            CompressedFormMaster zip = new CompressedFormMaster(_id, stream);

            // If sollavo.presentation then this is the entire structure of a form
            // Otherwise bits will be read on a per-sheet basis
            bool fullRead = false;
            // A presentation root entry means a partial read whose sheets load later; otherwise
            // the full presentation entry is used and fullRead is true. If neither entry exists
            // the result is null.
            Stream brs = zip.GetPresentationRootStream();
            if (brs == null)
            {
                brs = zip.GetPresentationStream();
                fullRead = true;
            }

            if (brs == null)
            {
                return null;
            }

            byte[] bytes;
            using (BinaryReader reader = new BinaryReader(brs))
            {
                bytes = ReadAllBytes(reader);
            }

            // A present but empty entry is treated the same as a missing one.
            if (bytes.Length == 0)
            {
                return null;
            }

            FormPresentationRecord record;
            using (IScopedLog activity = Log.CreateScope("Read FormPresentation Record"))
            {
                record = FormPresentationRecord.Read(bytes);
            }

            // The record keeps the stream source and reload callback for deferred sheet loading;
            // the public Stream overload passes null as the callback.
            record.StreamSource = streamSource;
            record.ShouldReloadAllSheets = shouldReloadAllSheets;
            record.MarkLoaded(fullRead);
            using (IScopedLog activity = Log.CreateScope("Create FormPresentation from Record"))
            {
                return RecordBasedFormPresentationFactory.Create(record);
            }
        }

        /// <summary>
        /// The caller's record is changed in place only when the sheet's entry exists and is
        /// non-empty. Then five fields are copied from the newly read record and Loaded is set.
        /// Otherwise the record, including Loaded, is left unchanged.
        /// </summary>
        public void ReadSheetPresentationRecord(Stream stream, ref SheetPresentationRecord record)
        {
            CompressedFormMaster zip = new CompressedFormMaster(_id, stream);
            string name = record.Name;
            Stream sps = zip.GetSheetPresentationStream(name);
            if (sps == null)
            {
                return;
            }

            byte[] bytes;
            using (BinaryReader reader = new BinaryReader(sps))
            {
                bytes = ReadAllBytes(reader);
            }

            if (bytes.Length == 0)
            {
                return;
            }

            SheetPresentationRecord newRecord;
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                newRecord = Record.Read<SheetPresentationRecord>(new BinaryReader(ms));
            }

            record.MergedRanges = newRecord.MergedRanges;
            record.SpreadsheetCells = newRecord.SpreadsheetCells;
            record.FormattedText = newRecord.FormattedText;
            record.Borders = newRecord.Borders;
            record.CenterAcrossRanges = newRecord.CenterAcrossRanges;
            record.Loaded = true;
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0; an empty stream gives an empty array.
        /// </summary>
        private static byte[] ReadAllBytes(BinaryReader reader)
        {
            using (var ms = new MemoryStream())
            {
                var buf = new byte[4096];
                int count;
                while ((count = reader.Read(buf, 0, buf.Length)) != 0)
                {
                    ms.Write(buf, 0, count);
                }
                return ms.ToArray();
            }
        }

        public bool HasHashes(string path)
        {
            using (FileStream stream = AtomicFileStream.OpenRead(path,null, true, FileMode.Open))
            {
                return HasHashes(stream);
            }
        }

        /// <summary>
        /// True only if the archive has a "Sollavo.Hashes" entry; the hashes themselves are not
        /// checked.
        /// </summary>
        public bool HasHashes(Stream stream)
        {
            using (ZipFile zip = new ZipFile(stream))
            {
                ZipEntry entry = zip.GetEntry("Sollavo.Hashes");
                return (entry != null);
            }
        }

        public IEnumerable<string> GetValidationFailures(string path)
        {
            using (FileStream stream = AtomicFileStream.OpenRead(path,null, true, FileMode.Open))
            {
                return GetValidationFailures(stream);
            }
        }

        /// <summary>
        /// An empty result means every hashed entry that exists matched. A missing hash entry or an
        /// empty hash document each yield one message and no per-entry checks.
        /// </summary>
        public IEnumerable<string> GetValidationFailures(Stream stream)
        {
            List<string> messages = new List<string>();
            using (ZipFile zip = new ZipFile(stream))
            {
                ZipEntry hashBag = zip.GetEntry("Sollavo.Hashes");

                if (hashBag == null)
                {
                    messages.Add("Could not find hashes in form file.");
                    return messages;
                }

                var xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(zip.GetInputStream(hashBag));
                var root = xmlDoc.DocumentElement;

                if (root == null)
                {
                    messages.Add("Empty hashfile.");
                    return messages;
                }

                // Each child element of the root names a zip entry by its NamespaceURI and holds
                // the expected hash as InnerText. Elements naming entries absent from the zip are
                // skipped. AddRange enumerates the query while the zip is still open.
                messages.AddRange(root.Cast<System.Xml.XmlElement>().Select(element => new {element, name = element.NamespaceURI})
                    .Select(a => new {a, storedHash = a.element.InnerText}).Select(a => new {a, entry = zip.GetEntry(a.a.name)})
                    .Where(a => a.entry != null).Select(a => new {a, calculatedHash = zip.GenerateHash(a.entry)})
                    .Where(a => a.calculatedHash != a.a.a.storedHash).Select(a => "Hash failed: {0}".FormatWith(a.a.a.a.name)));
            }

            return messages;
        }
    }
}
