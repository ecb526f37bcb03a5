/*
 * Presents a formatted value as read-only formatted text with a single format across its whole
 * length. The adapter serves as its own formatting collection and as its own single span. Every
 * range query therefore returns the same TextFormat, and each mutating member throws
 * NotSupportedException.
 */
using System.Collections.Generic;
using Sollavo.Core.Collections.Spans;
using Sollavo.Runtime.Calculation.Formatting;

namespace Sollavo.Runtime.Presentation.Layout
{
    public class FormattedValueAdapter : IFormattedText, IFormatSpans<TextFormat>, IValueSpan<TextFormat>
    {
        private FormattedValue _formattedValue;
        private readonly TextFormat _format;

        public FormattedValueAdapter(FormattedValue text, TextFormat format)
        {
            _formattedValue = text;
            _format = format;
        }

        public string Text
        {
            get { return _formattedValue.Text; }
            // Text comes only from the wrapped value, so assigning it throws.
            set { throw new System.NotSupportedException(); }
        }

        public IFormatSpans<TextFormat> Formatting
        {
            get { return this; }
        }

        public IEnumerable<FormatAction> FormattingActions
        {
            // Actions pass straight through from the wrapped formatted value.
            get { return _formattedValue.Actions; }
        }


        int ISpans<TextFormat>.Start
        {
            get { return 0; }
        }

        int ISpan.Length
        {
            get { return _formattedValue.Text.Length; }
        }

        /// <summary>
        /// End is inclusive and is the last index: a 5-character text spans 0 to 4. Empty text
        /// gives End -1 while Length is 0.
        /// </summary>
        int ISpan.End
        {
            get { return _formattedValue.Text.Length - 1; }
        }

        int ISpan.Start
        {
            get { return 0; }
        }

        int ISpans<TextFormat>.End
        {
            get { return _formattedValue.Text.Length - 1; }
        }

        int ISpans<TextFormat>.SpanCount
        {
            // There is always exactly one span, whatever the text length.
            get { return 1; }
        }

        IEnumerable<IValueSpan<TextFormat>> ISpans<TextFormat>.Spans
        {
            // The adapter itself is that one span, and its Value is the single format.
            get { yield return this; }
        }

        void ISpans<TextFormat>.SetSpan(int start, int length, TextFormat value)
        {
            throw new System.NotSupportedException();
        }

        void IFormatSpans<TextFormat>.ApplyFormat(int start, int end, TextFormat format)
        {
            throw new System.NotSupportedException();
        }

        TextFormat IFormatSpans<TextFormat>.GetCombinedFormat(int start, int end)
        {
            // Range arguments are ignored; any range gets the one format given to the constructor.
            return _format;
        }

        IEnumerable<TextFormat> IFormatSpans<TextFormat>.GetFormats(int start, int end)
        {
            yield return _format;
        }

        void ISpans<TextFormat>.Clear()
        {
            throw new System.NotSupportedException();
        }

        TextFormat IValueSpan<TextFormat>.Value
        {
            get { return _format; }
        }
    }
}
