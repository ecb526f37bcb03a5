using System.Collections.Generic;

namespace Sollavo.Core.Collections.Spans
{
	/// <summary>
	/// Values laid over positions as ordered, non-overlapping spans.
	/// </summary>
	public interface ISpans<T>
	{
		/// <summary>
		/// The first position covered; 0 when there are no spans.
		/// </summary>
		int Start { get; }

		/// <summary>
		/// The last position covered; -1 when there are no spans.
		/// </summary>
		int End { get; }

		int SpanCount { get; }

		IEnumerable<IValueSpan<T>> Spans { get; }

		/// <summary>
		/// Gives the positions start to start + length - 1 the value, over whatever they held.
		/// </summary>
		void SetSpan(int start, int length, T value);

		void Clear();
	}
}
