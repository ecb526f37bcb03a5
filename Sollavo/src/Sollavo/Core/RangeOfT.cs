/*
 * Holds an interval's bounds and inclusion flags, and tests membership by comparing the item with
 * each bound through CompareTo.
 */
using System;

namespace Sollavo.Core
{
	/// <summary>
	/// An interval of comparable values; each end is included or left out on its own.
	/// </summary>
	public struct Range<T> where T : IComparable<T>
	{
		public Range(T start, T stop, bool includeStart = true, bool includeStop = true)
		{
			Start = start;
			Stop = stop;
			IncludeStart = includeStart;
			IncludeStop = includeStop;
		}

		public T Start { get; }

		public T Stop { get; }

		public bool IncludeStart { get; }

		public bool IncludeStop { get; }

		public bool IsInRange(T item)
		{
			var fromStart = item.CompareTo(Start);
			// For (1, 5], the item 1 compares equal to Start while IncludeStart is false, so it is
			// out; 5 equals Stop with IncludeStop true, so it is in.
			if (fromStart < 0 || (fromStart == 0 && !IncludeStart))
				return false;

			var fromStop = item.CompareTo(Stop);
			return fromStop < 0 || (fromStop == 0 && IncludeStop);
		}

		public bool IsOutsideRange(T item)
		{
			return !IsInRange(item);
		}

		public override string ToString()
		{
			return (IncludeStart ? "[" : "(") + Start + ", " + Stop + (IncludeStop ? "]" : ")");
		}
	}
}
