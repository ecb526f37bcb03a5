/*
 * Reads form master parts from a zip archive held in a stream, mapping each part (presentation,
 * calc XML, formula content) to a fixed path inside the archive. The constructor wraps the stream
 * in a 32 KB buffer and opens the zip. An empty stream or any failure sets IsCorrupt and disposes
 * the object, after which every Get method returns null. Batch updates and AddCalculationSheet go
 * straight to the zip storage, and returned parts are wrapped in 8 KB buffers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Storage.Zip;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    public class CompressedFormMaster : ISupportsBatchUpdates, IStaticCalcStreamProvider, IFormPresentationStreamProvider, IDisposable
    {
        private readonly FormMasterId _id;
        private readonly BufferedStream _stream;
        private ZipDataStorage _storage;
        
        public bool IsCorrupt { get; private set; }

        public CompressedFormMaster(FormMasterId id, Stream stream)
        {
            _id = id;
            Id = id;
            try
            {
                  _stream = new BufferedStream(stream, (32*1024));
                
                if (_stream.Length == 0)
                {
                    // Turns an empty stream into the same corrupt state that any other failure
                    // produces.
                    throw new FileLoadException("Empty File");
                }

                _storage = new ZipDataStorage(_stream);
            }
            catch (Exception)
            {
                // The exception is swallowed, so callers learn about the failure only from
                // IsCorrupt.
                IsCorrupt = true;
                Dispose();
            }
        }
        
        public void Dispose()
        {
            if (_stream != null)
            {
                // Disposing the BufferedStream also disposes the stream passed to the constructor.
                // The field is null if the buffer was never created.
                _stream.Dispose();
            }
            // With no storage left, GetStream returns null for every key.
            _storage = null;
        }

        #region FormMaster Members
        /// <summary>
        /// The constructor assigns this together with _id.
        /// </summary>
        public FormMasterId Id { get; private set; }

        // Assume false - legacy formmasters only.
        public bool IsDelta
        {
            get { return false; }
        }

        public IEnumerable<string> SheetNames
        {
            // Always empty, so sheets have to be reached by index through GetSheetStream.
            get { return Enumerable.Empty<string>(); }
        }

        public Stream GetPresentationStream()
        {
            return GetStream("Default.Presentation");
        }

        public Stream GetFormStream()
        {
            return GetStream("calcs/form.xml");
        }

        public Stream GetGlobalNamedRefsStream()
        {
            return GetStream("calcs/global/namedrefs.xml");
        }

        public Stream GetGlobalStringTableStream()
        {
            return GetStream("calcs/global/strings.xml");
        }

        public Stream GetGlobalMetadataStream()
        {
            return GetStream("calcs/global/metadata.xml");
        }

        public Stream GetSheetStream(int index)
        {
            // For example, index 2 maps to "calcs/sheets/sheet.2.xml".
            return GetStream(string.Format("calcs/sheets/sheet.{0}.xml", index));
        }

        public Stream GetFormulaContentStream()
        {
            return GetStream("calcs/v5/content");
        }

        public Stream GetFormulaSupportStream()
        {
            return GetStream("calcs/v5/support");
        }

        #endregion
        #region ISupportsBatchUpdates Members
        public void BeginUpdate()
        {
            // Uses _storage without a null check, so it is only valid while IsCorrupt is false and
            // Dispose has not been called. CommitUpdate has the same requirement.
            _storage.BeginUpdate();
        }

        public void CommitUpdate()
        {
            _storage.CommitUpdate();
        }

        #endregion

        #region IFormMasterPresentation Members

        public Stream GetPresentationRootStream()
        {
            return GetStream("pres/root.pres");
        }

        public Stream GetSheetPresentationStream(string sheetName)
        {
            // For example, sheet "Main" maps to "pres/sheets/sMain.pres".
            return GetStream(string.Format("pres/sheets/s{0}.pres", sheetName));
        }
        #endregion

        public void AddCalculationSheet(string name, Stream data)
        {
            // The name is used verbatim as the zip entry key.
            _storage.PutStream(name, data);
        }
        
        private Stream GetStream(string key)
        {
            if (_storage == null)
                return null;

            Stream stream = _storage.GetStream(key);

            // Retries with ASCII hyphens when the key contains an en dash. For example,
            // "pres/sheets/sA–B.pres" falls back to "pres/sheets/sA-B.pres".
            if (stream == null && key.Contains('–'))
            {
                key = key.Replace('–', '-');
                stream = _storage.GetStream(key);
            }

            if (stream == null)
                return null;

            return new BufferedStream(stream, 8 * 1024);
        }
    }
}
