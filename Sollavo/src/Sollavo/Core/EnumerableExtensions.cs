using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sollavo.Core
{
	/// <summary>
	/// Sequence helpers for the core and runtime code.
	/// </summary>
	public static class EnumerableExtensions
	{
		/// <summary>
		/// A sequence of the given items, in order.
		/// </summary>
		public static IEnumerable<T> Return<T>(params T[] values)
		{
			foreach (var value in values)
				yield return value;
		}

		/// <summary>
		/// The items in a collection whose count is known, so a writer can put the count ahead of
		/// the items while the source is read only once.
		/// </summary>
		public static IEnumerable<T> ToCountedEnumerable<T>(this IEnumerable<T> source, out int count)
		{
			var collection = source as ICollection<T> ?? source.ToList();
			count = collection.Count;
			return collection;
		}

		/// <summary>
		/// Compares two sequences item by item; the first difference decides, and when one runs
		/// out first the shorter sequence is the smaller.
		/// </summary>
		public static int SequenceCompare<T>(this IEnumerable<T> left, IEnumerable<T> right, Func<T, T, int> compare)
		{
			using (var l = left.GetEnumerator())
			using (var r = right.GetEnumerator())
			{
				while (true)
				{
					var hasLeft = l.MoveNext();
					var hasRight = r.MoveNext();
					if (!hasLeft)
						return hasRight ? -1 : 0;
					if (!hasRight)
						return 1;

					var result = compare(l.Current, r.Current);
					if (result != 0)
						return result;
				}
			}
		}

		/// <summary>
		/// True when both sequences have the same length and each pair of items is equal by the
		/// given test.
		/// </summary>
		public static bool SequenceEqual<TLeft, TRight>(this IEnumerable<TLeft> left, IEnumerable<TRight> right, Func<TLeft, TRight, bool> areEqual)
		{
			using (var l = left.GetEnumerator())
			using (var r = right.GetEnumerator())
			{
				while (true)
				{
					var hasLeft = l.MoveNext();
					var hasRight = r.MoveNext();
					if (hasLeft != hasRight)
						return false;
					if (!hasLeft)
						return true;
					if (!areEqual(l.Current, r.Current))
						return false;
				}
			}
		}

		/// <summary>
		/// The prefix, then the items separated by the delimiter.
		/// </summary>
		public static string JoinWithDelimiter<T>(this IEnumerable<T> source, string prefix, string delimiter)
		{
			return source.JoinWithDelimiter(prefix, delimiter, string.Empty);
		}

		/// <summary>
		/// The prefix, the items separated by the delimiter, then the suffix; with skipEmpty,
		/// items that are null or empty are left out. An empty sequence gives prefix and suffix.
		/// </summary>
		public static string JoinWithDelimiter<T>(this IEnumerable<T> source, string prefix, string delimiter, string suffix, bool skipEmpty = false)
		{
			return source.JoinWithDelimiter(prefix, delimiter, suffix, skipEmpty, item => item == null ? null : item.ToString());
		}

		/// <summary>
		/// As above, with each item turned into text by toText.
		/// </summary>
		public static string JoinWithDelimiter<T>(this IEnumerable<T> source, string prefix, string delimiter, string suffix, bool skipEmpty, Func<T, string> toText)
		{
			var builder = new StringBuilder(prefix);
			var first = true;
			foreach (var item in source)
			{
				var text = toText(item);
				if (skipEmpty && string.IsNullOrEmpty(text))
					continue;
				if (!first)
					builder.Append(delimiter);
				builder.Append(text);
				first = false;
			}
			builder.Append(suffix);
			return builder.ToString();
		}
	}
}
