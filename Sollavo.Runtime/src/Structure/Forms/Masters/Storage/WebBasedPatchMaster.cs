/*
 * Reads the change annotations stored in a zipped patch file, loading it through a data accessor
 * and parsing it on first access to Annotations. The result is cached for later calls. Any read
 * failure is logged as a warning and replaced by a single placeholder annotation, so callers still
 * get a list.
 */
using Gibraltar.Agent;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sollavo.Core;
using Sollavo.Core.Data.Accessor;
using Sollavo.Runtime.Structure.Forms.Patch;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class WebBasedPatchMaster : IPatchMaster, IIdentifiable<PatchMasterId>
    {
        private readonly string _serverPath;
        private readonly IDataAccessor _accessor;
        /// <summary>
        /// Null until the first read; once filled it is never reset.
        /// </summary>
        private IEnumerable<FormMasterAnnotation> _annotations;

        public WebBasedPatchMaster(string serverPath, PatchMasterId id, IDataAccessor accessor)
        {
            _serverPath = serverPath;
            Id = id;
            _accessor = accessor;
        }

        public PatchMasterId Id { get; private set; }
        public IEnumerable<FormMasterAnnotation> Annotations
        {
            get
            {
                if (_annotations == null)
                {
                    try
                    {
                        _annotations = ReadAnnotations();
                    }
                    catch (Exception e)
                    {
                        Log.Warning("Masters", "Failed to read Annotations.xml", "Could not read annotations from {0} due to {1}".FormatWith(Id.ToString(), e.Message));
                        // A placeholder numbered 0 is cached, so a failed read is not retried.
                        _annotations = new[] {new FormMasterAnnotation(0, new[] {"Failed to load annotations"})};
                    }
                }
                return _annotations;
            }
        }

        private IEnumerable<FormMasterAnnotation> ReadAnnotations()
        {
            var result = new List<FormMasterAnnotation>();

            // A missing file gives an empty list, and that empty list is cached too.
            var binary = _accessor.Load<UnversionedBinaryData>(_serverPath);
            if (binary == null)
            {
                return result;
            }

            using (var memory = new MemoryStream(binary.Bytes))
            using (var zip = new ZipFile(memory))
            {
                // The entry sits at the zip root under the form name; without it the list stays
                // empty.
                var annotationPath = "{0}.Annotations.xml".FormatWith(Id.Name);
                var zipEntry = zip.GetEntry(annotationPath);
                if (zipEntry != null)
                {
                    using (var stream = zip.GetInputStream(zipEntry))
                    {
                        var doc = XDocument.Load(stream);
                        // Each dlBookDelta becomes one annotation made of its int dst attribute
                        // and the text of each dlDesc under dlHeader. A missing dlHeader throws,
                        // and the Annotations getter catches it.
                        foreach (var entry in doc.Root.Elements("dlBookDelta"))
                        {
                            var dst = entry.GetAttributeAsInt("dst");
                            var desc = new List<string>();
                            foreach (var descEntry in entry.Element("dlHeader").Elements("dlDesc"))
                            {
                                desc.Add(descEntry.Value);
                            }

                            result.Add(new FormMasterAnnotation(dst, desc));
                        }
                    }
                }
            }

            // Highest Version first; the result is an ordered query over the built list.
            return result.OrderByDescending(x => x.Version);
        }
    }
}
