/*
 * Orders two format span collections by start, then end, then span count. Only when all three
 * match does it walk the spans pairwise with the default comparer for IValueSpan<T>.
 */
using System.Collections.Generic;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core;
using Sollavo.Core.Extensions;

namespace Sollavo.Runtime.Presentation
{
    public class FormatSpansComparer<T> : IComparer<IFormatSpans<T>>
    {
        public static readonly FormatSpansComparer<T> Default = new FormatSpansComparer<T>();

        public int Compare(IFormatSpans<T> x, IFormatSpans<T> y)
        {
            int result = x.Start.ChainCompare(y.Start, "IFormatSpans(of T).Start")
                .ChainCompare(x.End, y.End, "IFormatSpans(of T).End")
                .ChainCompare(x.SpanCount, y.SpanCount, "IFormatSpans(of T).SpanCount")
                .Result;

            if (result != 0)
            {
                return result;
            }

            return x.Spans.SequenceCompare(y.Spans, (s1, s2) =>
            {
                return Comparer<IValueSpan<T>>.Default.Compare(s1, s2);
            });
        }
    }
}
