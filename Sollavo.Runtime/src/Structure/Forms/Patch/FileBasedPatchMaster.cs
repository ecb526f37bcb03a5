/*
 * Represents one patch master stored as a zip file and identified by a patch master id. It reads
 * annotations lazily from an XML entry inside the zip. The first access to Annotations stores its
 * result, and later accesses reuse it. A read failure is logged and replaced by a single
 * placeholder annotation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Gibraltar.Agent;
using ICSharpCode.SharpZipLib.Zip;

using Sollavo.Core;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Patch
{
   public class FileBasedPatchMaster : IPatchMaster, IIdentifiable<PatchMasterId>
   {
      #region Constructors

      /// <summary>
      /// Takes the id from the file name without its extension, so the file must be named after its
      /// patch id.
      /// </summary>
      public FileBasedPatchMaster (string file) {
         File = file;
         string idString = Path.GetFileNameWithoutExtension (File);
         Id = PatchMasterId.Parse (idString);
      }

      public FileBasedPatchMaster (string file, PatchMasterId id) {
         File = file;
         Id = id;
      }

      #endregion

      #region Public Properties
      public PatchMasterId Id { get; private set; }
      public string File { get; private set; }
      #endregion

      #region Private fields
      private IEnumerable<FormMasterAnnotation> _annotations;
      #endregion
      
      #region Implementation of IFormMaster

      public IEnumerable<FormMasterAnnotation> Annotations {
         get {
            // Both the parsed list and the error placeholder are non-null, so a failed read is not
            // retried.
            if (_annotations == null) {
               try {
                  _annotations = ReadAnnotations ();
               } catch (Exception e) {
                  Log.Warning ("Masters", "Failed to read Annotations.xml", "Could not read annotations from {0} due to {1}".FormatWith (Id.ToString (), e.Message));
                  string [] errorMessage = new string [] { "Failed to load annotations" };
                  // The placeholder carries 0 and one message line, so callers see one entry
                  // instead of an exception.
                  _annotations = new FormMasterAnnotation [] { new FormMasterAnnotation ( 0, errorMessage ) };
               }
            }
            return _annotations;
         }
      }

      private IEnumerable<FormMasterAnnotation> ReadAnnotations () {
         List<FormMasterAnnotation> ret = new List<FormMasterAnnotation> ();
         using (var zipFile = new ZipFile (File)) {
            // Look to see if we have a formname xml file in the root of the zip
            var fileName = @"{0}.Annotations.xml".FormatWith (Id.Name);
            // The entry is named after the form name. A zip without it yields an empty list, not
            // an error.
            var entry = zipFile.GetEntry (fileName);
            if (entry != null) {
               using (var s = zipFile.GetInputStream (entry)) {
                  var doc = XDocument.Load (s);
                  var root = doc.Root;
                  foreach (var dlBookDelta in root.Elements ("dlBookDelta")) {
                     var dst = dlBookDelta.GetAttributeAsInt ("dst");
                     List<string> description = new List<string>();
                     // For a dlBookDelta without a dlHeader child, Element returns null and this
                     // line throws; the Annotations getter catches it.
                     foreach (var dlDesc in dlBookDelta.Element ("dlHeader").Elements ("dlDesc")) {
                        description.Add (dlDesc.Value);
                     }
                     ret.Add (new FormMasterAnnotation (dst, description));
                  }
               }
            }
         }
         // The list is fully built before the zip is closed. The ordering is deferred and runs
         // again on each enumeration of the cached result.
         return ret.OrderByDescending (x => x.Version);
      }
      #endregion
   }
}
