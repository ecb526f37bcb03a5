/*
 * Two helpers over format spans. GetFormat reads the combined format of the one-position range at
 * a given position. ApplyTo replays each source span's start, end and value onto another span
 * collection, in source order.
 */
using Sollavo.Core.Collections.Spans;

namespace Sollavo.Runtime.Presentation
{
    public static class IFormatSpansExtensions
    {
        public static TFormat GetFormat<TFormat>(this IFormatSpans<TFormat> formats, int position)
        {
            return formats.GetCombinedFormat(position, position);
        }

        public static void ApplyTo<TFormat>(this IFormatSpans<TFormat> formatSpans, IFormatSpans<TFormat> destination)
        {
            foreach (var span in formatSpans.Spans)
            {
                destination.ApplyFormat(span.Start, span.End, span.Value);
            }
        }
    }
}
