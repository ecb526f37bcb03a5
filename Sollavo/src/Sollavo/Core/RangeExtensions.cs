/*
 * Extension forms of the range tests that put the item first: each overload builds or takes a
 * Range<T> and delegates to its IsInRange or IsOutsideRange.
 */
using System;

namespace Sollavo.Core
{
	public static class RangeExtensions
	{
		public static bool IsInRange<T>(this T item, Range<T> range) where T : IComparable<T>
		{
			return range.IsInRange(item);
		}

		public static bool IsInRange<T>(this T item, T start, T stop, bool includeStart = true, bool includeStop = true) where T : IComparable<T>
		{
			// Both ends are inclusive unless the flags say otherwise.
			return item.IsInRange(Range.Create(start, stop, includeStart, includeStop));
		}

		public static bool IsInRange<T>(this T item, T value) where T : IComparable<T>
		{
			// Start and stop are both value, with the range's default end inclusion.
			return item.IsInRange(Range.Create(value, value));
		}

		public static bool IsOutsideRange<T>(this T item, Range<T> range) where T : IComparable<T>
		{
			return range.IsOutsideRange(item);
		}

		public static bool IsOutsideRange<T>(this T item, T start, T stop, bool includeStart = true, bool includeStop = true) where T : IComparable<T>
		{
			return item.IsOutsideRange(Range.Create(start, stop, includeStart, includeStop));
		}

		public static bool IsOutsideRange<T>(this T item, T value) where T : IComparable<T>
		{
			return item.IsOutsideRange(Range.Create(value, value));
		}
	}
}
