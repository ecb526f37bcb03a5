using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Collections.Spans
{
	/// <summary>
	/// Spans kept in a list in order. Setting a span cuts the spans it overlaps and joins it with
	/// a neighbour that touches it and holds a value that CanCombineItems accepts.
	/// </summary>
	public abstract class SpanList<T> : ISpans<T>
	{
		protected abstract IList<IValueSpan<T>> InternalSpanList { get; }

		protected abstract bool CanCombineItems(T value1, T value2);

		protected abstract IValueSpan<T> CreateSpan(int start, int length, T value);

		public int Start => InternalSpanList.Count == 0 ? 0 : InternalSpanList[0].Start;

		public int End => InternalSpanList.Count == 0 ? -1 : InternalSpanList[InternalSpanList.Count - 1].End;

		public int SpanCount => InternalSpanList.Count;

		public IEnumerable<IValueSpan<T>> Spans => InternalSpanList;

		public virtual void SetSpan(int start, int length, T value)
		{
			if (length <= 0)
				return;

			var end = start + length - 1;
			var list = InternalSpanList;
			var result = new List<IValueSpan<T>>(list.Count + 2);
			var inserted = false;

			foreach (var span in list)
			{
				if (span.End < start)
				{
					result.Add(span);
					continue;
				}
				if (span.Start > end)
				{
					if (!inserted)
					{
						result.Add(CreateSpan(start, length, value));
						inserted = true;
					}
					result.Add(span);
					continue;
				}

				// The span overlaps the new one: keep the parts outside it.
				if (span.Start < start)
					result.Add(CreateSpan(span.Start, start - span.Start, span.Value));
				if (!inserted)
				{
					result.Add(CreateSpan(start, length, value));
					inserted = true;
				}
				if (span.End > end)
					result.Add(CreateSpan(end + 1, span.End - end, span.Value));
			}
			if (!inserted)
				result.Add(CreateSpan(start, length, value));

			// Join touching neighbours with combinable values.
			list.Clear();
			foreach (var span in result)
			{
				var last = list.Count == 0 ? null : list[list.Count - 1];
				if (last != null && last.End + 1 == span.Start && CanCombineItems(last.Value, span.Value))
					list[list.Count - 1] = CreateSpan(last.Start, last.Length + span.Length, last.Value);
				else
					list.Add(span);
			}
		}

		public virtual void Clear()
		{
			InternalSpanList.Clear();
		}
	}
}
