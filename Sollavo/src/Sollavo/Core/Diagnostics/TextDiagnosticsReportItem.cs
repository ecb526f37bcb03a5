/*
 * Wraps a fixed string as a "txt" report item and encodes it as ASCII when saved.
 */
using System;
using System.Text;

namespace Sollavo.Core.Diagnostics
{
    public class TextDiagnosticsReportItem : DiagnosticsReportItemBase
    {
        private readonly string _text;

        public TextDiagnosticsReportItem(string path, string name, string text) : base(path, name, "txt", "text")
        {
            _text = text;
        }

        #region Overrides of DiagnosticsReportItemBase

        public override bool HasData
        {
            // A null or empty string makes the report skip this item when saving.
            get { return !String.IsNullOrEmpty(_text); }
        }

        public override byte[] GetBytes()
        {
            return Encoding.ASCII.GetBytes(_text);
        }

        #endregion
    }
}
