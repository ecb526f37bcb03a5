/*
 * Resolves form masters and their patch files on disk for the patch applicator base class. Patches
 * sit under the patches folder in a subfolder named by the form name's first character and then
 * the full name, with the .sfspmz extension. Masters are flat .sfsfmz files in the latest and
 * original folders. GetBestVersionOfMaster searches the latest folder first. When only the
 * original folder has a match, it copies that file into the latest folder, so the stream methods,
 * which open files only there, can find it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.IO;
using Sollavo.Core.Storage;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;

namespace Sollavo.Runtime.Structure.Forms.Patch
{
   public class FileBasedPatchApplicator : PatchApplicatorBase
   {
      #region Private fields

      private readonly DirectoryInfo _latestFolder;
      private readonly DirectoryInfo _originalFolder;
      private readonly DirectoryInfo _patchesFolder; 
      #endregion

      public FileBasedPatchApplicator (DirectoryInfo latestFolder, DirectoryInfo originalFolder, DirectoryInfo patchesFolder) {
         _latestFolder = latestFolder;
         _originalFolder = originalFolder;
         _patchesFolder = patchesFolder;
      }

      #region Overrides of PatchApplicatorBase

      /// <summary>
      /// Lazily yields the ids of patches for the form's year and period, so nothing on disk is
      /// checked until enumeration starts. An empty name has no first character and the index
      /// throws. A desired id without a period matches only patches whose period is 0.
      /// </summary>
      protected override IEnumerable<PatchMasterId> GetPatchIds (FormMasterId desiredId) {
         char firstChar = desiredId.Name [0];
         var nameDir = @"{0}\{1}".FormatWith (firstChar, desiredId.Name);
         var pmfDir = Path.Combine (_patchesFolder.FullName, nameDir);
         if (!pmfDir.SafeExists ()) { yield break; }
         var filter = @"*{0}".FormatWith (".sfspmz");
         foreach (var pmzFile in Directory.EnumerateFiles (pmfDir, filter)) {
            PatchMasterId id;
            // A file whose name doesn't parse as a patch id is logged and skipped; the enumeration
            // goes on.
            if (!PatchMasterId.TryParse (Path.GetFileNameWithoutExtension (pmzFile), out id)) { Log.Warn ("Improperly named patch file '{0}'".FormatWith (pmzFile)); continue; }
            if ((id.Year == desiredId.Year) && (id.Period == (desiredId.Period ?? 0))) { yield return id; }
         }
      }

      protected override Stream GetPatchStream (PatchMasterId patchId) {
         var fileName = @"{0}{1}".FormatWith (patchId.ToString (), ".sfspmz");
         // Rebuilds the same first-character and name folder path that GetPatchIds scanned, using
         // the patch id's own name.
         return AtomicFileStream.OpenRead (Path.Combine (_patchesFolder.FullName, patchId.Name[0].ToString (), patchId.Name, fileName));
      }
      /// <summary>
      /// This and GetResultStream resolve to the same file in the latest folder. Period and Version
      /// must have values or the Value access throws.
      /// </summary>
      protected override Stream GetFmzStream (FormMasterId id) { return AtomicFileStream.OpenRead (FormInfoToFullPath (id.Year, id.Name, id.Period.Value, id.Version.Value, _latestFolder), mode: FileMode.Open); }

      protected override Stream GetResultStream (FormMasterId id) { return AtomicFileStream.OpenReadWrite (FormInfoToFullPath (id.Year, id.Name, id.Period.Value, id.Version.Value, _latestFolder)); }

      protected override FormMasterId GetBestVersionOfMaster (FormMasterId desiredId) {
         int year = desiredId.Year;
         string name = desiredId.Name;
         int period = desiredId.Period.Value;
         int version = desiredId.Version.Value;
         FormMasterId master = GetBestVersionFromDir (_latestFolder.FullName, year, name, period, version);
         // A version of 0 counts the same as not found.
         if ((master == null) || (master.Version == 0)) {
            // The form was not found in the latest folder...
            // See if it's in the original folder
            master = GetBestVersionFromDir (_originalFolder.FullName, year, name, period, version);
            if (master != null) {
               // It was found in _originalFolder, so bring it over
               string origPath = FormInfoToFullPath (year, name, period, master.Version.Value, _originalFolder);
               string newPath = Path.Combine (_latestFolder.FullName, Path.GetFileName (origPath));
               // File.Copy without overwrite throws if the latest folder already holds a file of
               // that name.
               File.Copy (origPath, newPath);
            }
         }
         return master;
      }

      /// <summary>
      /// Keeps the highest version among files matching name.year.period.*.sfsfmz. lessThan is an
      /// inclusive cap, and 0 means no cap. Example: with versions 1, 3 and 5 and a cap of 4, 5
      /// fails the cap and 3 beats 1, so 3 is returned.
      /// </summary>
      private FormMasterId GetBestVersionFromDir (string dir, int year, string name, int period, int lessThan) {
         string filter = @"{0}.{1}.{2}.*{3}".FormatWith (name, year, period, ".sfsfmz");
         FormMasterId bestMaster = FormMasterId.Default;
         StorageFormMasterIdParser parser = new StorageFormMasterIdParser ();
         foreach (string file in Directory.GetFiles (dir, filter)) {
            // first parse the file name to get the version number
            string fileName = Path.GetFileNameWithoutExtension (file);
            FormMasterId parsed = parser.Parse (fileName);
            // determine if this is the latest version we've got
            if ((parsed.Version > bestMaster.Version) &&
               ((parsed.Version <= lessThan) || (lessThan == 0))) {
               bestMaster = parsed;
            }
         }
         // Callers get null, not a default id, when no version was chosen.
         if (bestMaster.Version != 0) { return bestMaster; }
         return null;
      }

      private static string FormInfoToFileName (int year, string name, int period, int version) {
         StorageFormMasterIdFormatter formatter = new StorageFormMasterIdFormatter ();
         return FormMasterId.Create (year, name, period, version).ToString (formatter) + ".sfsfmz";
      }
      /// <summary>
      /// The name is built the same way for every root, so one id gives matching paths in the
      /// latest and original folders.
      /// </summary>
      private static string FormInfoToFullPath (int year, string name, int period, int version, DirectoryInfo rootDir) {
         String fileName = FormInfoToFileName (year, name, period, version);
         return Path.Combine (rootDir.FullName, fileName);
      }

      #endregion
   }
}
