using System.Collections.Generic;
using Sollavo.Core.Collections.Spans;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// Contain the content (string) and formating ( formatRuns ) have to be in sync. with regard to the length
    /// of the actual text that is in formatted text.
    /// </summary>
    internal class FormattedText : FormatSpans<TextFormat>, IFormattedText
    {
        /// <summary>
        /// Starts with one default format run at position 0, so a run always exists before any text
        /// is set.
        /// </summary>
        internal FormattedText()
        { ApplyFormat(0, 0, TextFormat.DefaultFormat); }
        public IList<IValueSpan<TextFormat>> Runs { get { return InternalSpanList; } }
        private readonly IList<IValueSpan<TextFormat>> _spanList = new List<IValueSpan<TextFormat>>();
        private string _text;
        public virtual string Text
        {
            set
            {
                _text = value;
                // Format runs are resized to the new text length to keep them in step with the
                // text; a null value throws here.
                SetLength(_text.Length);
            }
            get
            {  return _text; }
        }

        public IFormatSpans<TextFormat> Formatting { get { return this; } }
        /// <summary>
        /// Always null, so callers must handle a missing action list.
        /// </summary>
        public IEnumerable<FormatAction> FormattingActions { get { return null; } }

        protected override IList<IValueSpan<TextFormat>> InternalSpanList { get { return _spanList; } }
    }
}
