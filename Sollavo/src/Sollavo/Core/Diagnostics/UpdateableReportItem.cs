/*
 * Accumulates text from append calls in a buffer and saves it as ASCII, so content can be added
 * until the report is saved.
 */
using System.Text;

namespace Sollavo.Core.Diagnostics
{
    public class UpdateableReportItem : DiagnosticsReportItemBase, IUpdateableReportItem
    {
        private readonly StringBuilder _sb = new StringBuilder();

        public UpdateableReportItem(string path, string name, string extension) : base(path, name, extension, "text")
        {
        }

        #region Overrides of DiagnosticsReportItemBase

        public override bool HasData
        {
            // Stays false until something non-empty is appended; an untouched item is left out of
            // the archive.
            get { return _sb.Length > 0; }
        }

        #endregion

        #region Implementation of IUpdateableReportItem

        public void Append(string text)
        {
            _sb.Append(text);
        }

        public void Append(string format, params object[] args)
        {
            _sb.AppendFormat(format, args);
        }

        public void AppendLine(string text)
        {
            _sb.AppendLine(text);
        }

        public void AppendLine(string format, params object[] args)
        {
            _sb.AppendFormatLine(format, args);
        }

        public override byte[] GetBytes()
        {
            // Encodes the whole buffer on each call; non-ASCII characters become '?'.
            return Encoding.ASCII.GetBytes(_sb.ToString());
        }

        #endregion
    }
}
