using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Sequence helpers used across the code base (IsEmpty, ForEach, Memoize and the like come
    /// from System.Interactive's EnumerableEx).
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Each item as many times in a row as count gives for it (none for zero or less).
        /// </summary>
        public static IEnumerable<T> RepeatItems<T>(this IEnumerable<T> source, Func<T, int> count)
        {
            foreach (var item in source)
            {
                for (int i = count(item); i > 0; i--)
                    yield return item;
            }
        }

        /// <summary>
        /// True for a null sequence or one without items.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>
        /// The items that are not null, in order.
        /// </summary>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T> source)
            where T : class
        {
            return source.Where(item => item != null);
        }

        /// <summary>
        /// The values of the nullable items that have one, in order.
        /// </summary>
        public static IEnumerable<T> WhereNotNull<T>(this IEnumerable<T?> source)
            where T : struct
        {
            return source.Where(item => item.HasValue).Select(item => item.Value);
        }

        /// <summary>
        /// True when both sequences have the same length and equals holds for each pair of items
        /// in the same position.
        /// </summary>
        public static bool SequenceEqual<T>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, T, bool> equals)
        {
            using (var e1 = first.GetEnumerator())
            using (var e2 = second.GetEnumerator())
            {
                while (true)
                {
                    bool more1 = e1.MoveNext();
                    bool more2 = e2.MoveNext();
                    if (more1 != more2)
                        return false;
                    if (!more1)
                        return true;
                    if (!equals(e1.Current, e2.Current))
                        return false;
                }
            }
        }

        /// <summary>
        /// Pairs each item (Value) with its position (Key), counting from start.
        /// </summary>
        public static IEnumerable<KeyValuePair<int, T>> WithIndex<T>(this IEnumerable<T> source, int start = 0)
        {
            var index = start;
            foreach (var item in source)
                yield return new KeyValuePair<int, T>(index++, item);
        }

        /// <summary>
        /// A sequence of one item.
        /// </summary>
        public static IEnumerable<T> Return<T>(this T value)
        {
            yield return value;
        }

        /// <summary>
        /// Walks two sequences sorted by the same key side by side and pairs items whose keys
        /// compare equal. An item found only on the left is paired with null when
        /// includeLeftOnly is set, and skipped otherwise; likewise for the right.
        /// </summary>
        public static IEnumerable<Tuple<TLeft, TRight>> AlignedZip<TLeft, TRight>(IEnumerable<TLeft> left, IEnumerable<TRight> right,
            Func<TLeft, TRight, int> compare, bool includeLeftOnly, bool includeRightOnly)
            where TLeft : class
            where TRight : class
        {
            using (var l = left.GetEnumerator())
            using (var r = right.GetEnumerator())
            {
                var hasLeft = l.MoveNext();
                var hasRight = r.MoveNext();
                while (hasLeft || hasRight)
                {
                    var order = !hasLeft ? 1 : !hasRight ? -1 : compare(l.Current, r.Current);
                    if (order == 0)
                    {
                        yield return Tuple.Create(l.Current, r.Current);
                        hasLeft = l.MoveNext();
                        hasRight = r.MoveNext();
                    }
                    else if (order < 0)
                    {
                        if (includeLeftOnly)
                            yield return Tuple.Create(l.Current, (TRight)null);
                        hasLeft = l.MoveNext();
                    }
                    else
                    {
                        if (includeRightOnly)
                            yield return Tuple.Create((TLeft)null, r.Current);
                        hasRight = r.MoveNext();
                    }
                }
            }
        }

        /// <summary>
        /// Projects each item and leaves out the projections that are null.
        /// </summary>
        public static IEnumerable<TResult> SelectNonNull<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
            where TResult : class
        {
            return source.Select(selector).Where(result => result != null);
        }
    }
}
