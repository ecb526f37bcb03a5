/*
 * Captures an exception's full ToString text and saves it as an ASCII file of kind "exception".
 */
using System;
using System.Text;

namespace Sollavo.Core.Diagnostics
{
    public class ExceptionDiagnosticsReportItem : DiagnosticsReportItemBase
    {
        private readonly string _exceptionText;

        public ExceptionDiagnosticsReportItem(string path, string name, Exception exception) : base(path, name, ".exception", "exception")
        {
            // The text is taken once, here; a null exception throws at this point.
            _exceptionText = exception.ToString();
        }

        #region Overrides of DiagnosticsReportItemBase

        public override bool HasData
        {
            get { return !String.IsNullOrEmpty(_exceptionText); }
        }

        public override byte[] GetBytes()
        {
            return Encoding.ASCII.GetBytes(_exceptionText);
        }

        #endregion
    }
}
