using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Collections.Spans
{
	public static class SpanExtensions
	{
		public static bool Contains(this ISpan span, int position)
		{
			return position >= span.Start && position <= span.End;
		}

		public static bool Overlaps(this ISpan span, int start, int length)
		{
			return span.Start <= start + length - 1 && span.End >= start;
		}

		/// <summary>
		/// The spans that share a position with the run from start of the given length.
		/// </summary>
		public static IEnumerable<IValueSpan<T>> GetOverlappingSpans<T>(this IEnumerable<IValueSpan<T>> spans, int start, int length)
		{
			return spans.Where(s => s.Overlaps(start, length));
		}

		/// <summary>
		/// The value of each position of the range that a span covers, in order.
		/// </summary>
		public static IEnumerable<T> GetIndividualValuesInSpan<T>(this IEnumerable<IValueSpan<T>> spans, ISpan range)
		{
			foreach (var span in spans.GetOverlappingSpans(range.Start, range.Length))
			{
				var from = System.Math.Max(span.Start, range.Start);
				var to = System.Math.Min(span.End, range.End);
				for (var i = from; i <= to; i++)
					yield return span.Value;
			}
		}
	}
}
