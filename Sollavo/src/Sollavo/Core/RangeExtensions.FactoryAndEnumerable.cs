/*
 * Range.Create forwards to the Range<T> constructor, and both ends are inclusive by default. The
 * extensions test one value against a sequence with each range's IsInRange. Each one stops at the
 * first range that decides the answer.
 */
namespace Sollavo.Core
{
	using System;
	using System.Collections.Generic;

	public static class Range
	{

		public static Range<T> Create<T>(T start, T stop, bool includeStart = true, bool includeStop = true) where T : IComparable<T>
		{
			return new Range<T>(start, stop, includeStart, includeStop);
		}
	}

	public static class RangeEnumerableExtensions
	{
		/// <summary>
		/// Returns false for an empty sequence.
		/// </summary>
		public static bool IsInOneRange<T>(this IEnumerable<Range<T>> ranges, T value) where T : IComparable<T>
		{
			foreach (var range in ranges)
				if (range.IsInRange(value))
					return true;
			return false;
		}

		/// <summary>
		/// Returns true for an empty sequence.
		/// </summary>
		public static bool IsInAllRanges<T>(this IEnumerable<Range<T>> ranges, T value) where T : IComparable<T>
		{
			foreach (var range in ranges)
				if (!range.IsInRange(value))
					return false;
			return true;
		}

		/// <summary>
		/// Returns true for an empty sequence, and gives the opposite of IsInOneRange.
		/// </summary>
		public static bool IsOusideAllRanges<T>(this IEnumerable<Range<T>> ranges, T value) where T : IComparable<T>
		{
			foreach (var range in ranges)
				if (range.IsInRange(value))
					return false;
			return true;
		}

	}
}
