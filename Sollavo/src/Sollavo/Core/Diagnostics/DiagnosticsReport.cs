/*
 * Collects diagnostic items in memory and writes them into one zip archive on demand. Typed
 * helpers wrap each piece of content in an item class, and the items keep their insertion order,
 * with a summary log item first. Save creates the target directory if needed. It then adds every
 * item that reports data under that item's relative name, and the zip library asks for each item's
 * bytes only while the update is committed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Core.Diagnostics
{
    public class DiagnosticsReport
    {
        private readonly List<IDiagnosticsReportItem> _reportItems = new List<IDiagnosticsReportItem>();
        /// <summary>
        /// The archive name is stamped with the report's creation time, not the time it is saved.
        /// </summary>
        private readonly DateTime _created = DateTime.Now;
        private readonly ISummaryLogReportItem _summaryLog = new SummaryLogReportItem();

        public DiagnosticsReport()
        {
            // Registering the summary log here puts it first in the archive whenever anything has
            // been appended to it.
            Add(_summaryLog);
        }

        public string Name { get; set; }

        public bool HasErrors { get; set; }

        public void Add(IDiagnosticsReportItem item)
        {
            _reportItems.Add(item);
        }

        public void AddData(string path, string name, string extension, string data, bool includeDateTimeInFileName = true)
        {
            // Encoding.ASCII writes characters outside ASCII as '?'.
            AddData(path, name, extension, Encoding.ASCII.GetBytes(data), includeDateTimeInFileName);
        }

        public void AddData(string path, string name, string extension, byte[] data, bool includeDateTimeInFileName = true)
        {
            Add(new DataDiagnosticsReportItem(path, name, extension, data) { IncludeDateTimeInOutputName = includeDateTimeInFileName });
        }

        public void AddText(string path, string name, string text)
        {
            Add(new TextDiagnosticsReportItem(path, name, text));
        }

        public void AddException(string path, string name, Exception exception)
        {
            Add(new ExceptionDiagnosticsReportItem(path, name, exception));
        }

        public IUpdateableReportItem AddUpdateableItem(string path, string name, string extension)
        {
            var reportItem = new UpdateableReportItem(path, name, extension);
            Add(reportItem);
            // The caller keeps this item and can append to it until Save, because its content is
            // read only when the archive is written.
            return reportItem;
        }

        public ISummaryLogReportItem SummaryLog
        {
            get { return _summaryLog; }
        }

        public void Save(DirectoryInfo directoryToSaveTo)
        {
            if (!directoryToSaveTo.Exists)
            {
                directoryToSaveTo.Create();
            }

            using (ZipFile zipFile = ZipFile.Create(GetReportFileName(directoryToSaveTo)))
            {
                zipFile.BeginUpdate();
                try
                {
                    foreach (IDiagnosticsReportItem reportItem in _reportItems)
                    {
                        if (reportItem.HasData)
                        {
                            string saveName = reportItem.GetNameForSaving();
                            zipFile.Add(WrapItem(reportItem), saveName);
                        }
                    }
                }
                finally
                {
                    // This runs even if the loop throws, for example on an item that does not
                    // override HasData, so entries added before the failure are still committed
                    // and the exception propagates afterwards.
                    zipFile.CommitUpdate();
                }
            }
        }

        protected virtual string GetReportFileName(DirectoryInfo directory)
        {
            // A null Name formats as empty, so the file name then starts with the dot before the
            // timestamp.
            string fileName = string.Format("{0}.{1}.{2}", Name, _created.ToString("yyyyMMdd.HHmmss.fff"), "zip"); 
            return Path.Combine(directory.FullName, fileName);
        }

        private static IStaticDataSource WrapItem(IDiagnosticsReportItem item)
        {
            return new ZipStaticDataSource(item);
        }

        private class ZipStaticDataSource : IStaticDataSource
        {
            private readonly IDiagnosticsReportItem _reportItem;

            public ZipStaticDataSource(IDiagnosticsReportItem reportItem)
            {
                _reportItem = reportItem;
            }

            public Stream GetSource()
            {
                return new MemoryStream(_reportItem.GetBytes());
            }
        }
    }
}
