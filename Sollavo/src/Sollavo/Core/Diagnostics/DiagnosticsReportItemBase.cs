/*
 * Base class for report items. It normalizes the folder path and the extension, records its own
 * creation time, and builds the relative name used for the zip entry. Subclasses must override
 * HasData and GetBytes, which throw NotSupportedException here.
 */
using System;
using System.IO;

namespace Sollavo.Core.Diagnostics
{
    public class DiagnosticsReportItemBase : IDiagnosticsReportItem
    {
        private string _path;
        private string _extension;
        private readonly DateTime _created = DateTime.Now;

        public DiagnosticsReportItemBase(string path, string name, string extension, string kind)
        {
            Path = path;
            Name = name;
            Extension = extension;
            Kind = kind;

            IncludeDateTimeInOutputName = true;
        }

        public string Path
        {
            get { return _path; }
            // Strips one trailing backslash, so "logs\" becomes "logs"; a null path throws here.
            protected set { _path = (value.EndsWith("\\")) ? value.Substring(0, value.Length - 1) : value; }
        }

        public string Name { get; protected set; }

        public string Extension
        {
            get { return _extension; }
            // Removes one leading dot, so ".exception" is stored as "exception".
            protected set { _extension = (value.StartsWith(".")) ? value.Remove(0, 1) : value; }
        }

        public virtual bool HasData
        {
            get { throw new NotSupportedException(); }
        }

        public bool IncludeDateTimeInOutputName { get; set; }

        public virtual byte[] GetBytes()
        {
            throw new NotSupportedException();
        }

        public string GetNameForSaving()
        {
            string nameReturned = (IncludeDateTimeInOutputName)
                                      ? string.Format("{0}.{1}.{2}", Name, _created.ToString("yyyyMMdd.HHmmss.fff"), Extension)
                                      : string.Format("{0}.{1}", Name, Extension);

            // With Path "logs", Name "Trace" and Extension "log", the result is
            // logs\Trace.yyyyMMdd.HHmmss.fff.log filled with the item's creation time; an empty
            // Path leaves just the file name.
            return System.IO.Path.Combine(Path, nameReturned);
        }

        public string Kind { get; protected set; }
    }
}
