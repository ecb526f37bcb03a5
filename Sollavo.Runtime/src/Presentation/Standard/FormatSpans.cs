using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections.Spans;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// Note that it would seem that trying to move logic from the concrete formats in this base class
    /// belongs here, but it really doesn't, since every time you change the format you want to
    /// create a new format or looked up the format in a cache. Otherwise you get actions applied
    /// more than once
    /// </summary>
    internal abstract class FormatSpans<TFormat> : SpanList<TFormat>, IFormatSpans<TFormat>
        where TFormat: IEquatable<TFormat>, IComparable<TFormat>
    {
        public void ApplyFormat(int start, int end, TFormat format)
        {
            // Both bounds are inclusive, so start 2 and end 4 give a span of length 3.
            SetSpan(start, (end - start) + 1, format);  
        }

        public TFormat GetCombinedFormat(int start, int end)
        {
            // Only a single position is supported; any range wider than one index throws.
            if (start != end)
                throw new ArgumentOutOfRangeException();

            return Spans.GetOverlappingSpans(start, end - start + 1).First().Value;
        }

        public IEnumerable<TFormat> GetFormats(int start, int end = -1)
        {
            // A default end of -1 means up to the end of the span list.
            if (end == -1) end = End;
            return Spans.GetIndividualValuesInSpan(Span.FromStartEnd(start, end));
        }

        /// <summary>
        /// Makes the spans cover exactly the positions Start to Start + length - 1: spans past the
        /// end are dropped or cut, and the last span is stretched when the spans end earlier. An
        /// empty text keeps one position, the single run a new FormattedText starts with.
        /// </summary>
        protected void SetLength(int length)
        {
            var list = InternalSpanList;
            if (list.Count == 0)
                return;

            var end = Start + Math.Max(length, 1) - 1;
            while (list.Count > 1 && list[list.Count - 1].Start > end)
                list.RemoveAt(list.Count - 1);

            var last = list[list.Count - 1];
            if (last.End != end)
                list[list.Count - 1] = CreateSpan(last.Start, end - last.Start + 1, last.Value);
        }

        protected override bool CanCombineItems(TFormat span1, TFormat span2)
        {
             // Comparison debugging is switched off around the equality test, so merge checks are
             // kept out of its output.
             ComparisonDebug.Enabled = false;
            bool equals = span1.Equals(span2);
             ComparisonDebug.Enabled = true;
            return equals;
        }

        protected override IValueSpan<TFormat> CreateSpan(int start, int length, TFormat value)
        {
            return Sollavo.Core.Collections.Spans.ValueSpan.Create(start, length, value);
        }
    }
}
