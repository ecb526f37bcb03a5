/*
 * Holds the data for one print job: paginator, device, settings, context, output folder and file
 * name, plus a free-form Bag. The constructor assigns a new GUID string as Id and creates an empty
 * Bag. Dispose disposes the paginator and nulls the other references under a lock, so cleanup runs
 * at most once.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintJob : IPrintJob, IDisposable
    {
        #region [ ctor + dtor ]

        public PrintJob()
        {
            // The Id setter is public, so callers can replace this generated value.
            Id = Guid.NewGuid().ToString();

            Bag = new Dictionary<string, object>();
        }

        ~PrintJob()
        {
            Dispose(false);
        }

        #endregion [ ctor + dtor ]

        #region [ IPrintJob impl ]

        public string Id { get; set; }

        public Variant Tag { get; set; }

        public string CopyName { get; set; }

        public IDocumentPaginator DocumentPaginator { get; set; }

        public IPrintDevice PrintDevice { get; set; }

        public IPrintSettings Settings { get; set; }

        public string TitleOfPrintJob { get; set; }

        public string PrintJobName { get; set; }

        public bool RequiresSynchronousWrite { get; set; }

        public virtual IFormset PrintedReturn { get; set; }

        public IPrintContext PrintContext { get; set; }

        public string FolderPath { get; set; }

        public string FileName { get; set; }

        public Dictionary<string, object> Bag { get; private set; }

        #endregion [ IPrintJob impl ]

        #region [ IDisposable impl]

        /// <summary>
        /// Protected so overrides of Dispose(bool) can check it.
        /// </summary>
        protected bool _disposed;
        private readonly object _disposalLock = new object();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second or concurrent Dispose sees the flag inside the lock and returns without
            // repeating cleanup.
            lock (_disposalLock)
            {
                if (_disposed) return;
                // From the finalizer (disposing false) managed members are not touched; only the
                // flag is set.
                if (disposing)
                {
                        // Only the paginator is disposed; Settings, Bag and
                        // RequiresSynchronousWrite keep their values.
                        if (DocumentPaginator != null) DocumentPaginator.Dispose();
                        DocumentPaginator = null;
                    PrintDevice = null;
                    PrintedReturn = null;
                    PrintContext = null;
                    Id = null;
                    CopyName = null;
                    Tag = null;
                    TitleOfPrintJob = null;
                    PrintJobName = null;
                    FolderPath = null;
                    FileName = null;
                }
                _disposed = true;
            }
        }

        #endregion [ IDisposable impl]
    }
}
