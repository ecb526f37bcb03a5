using System.Collections.Generic;

namespace System.Linq
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A sequence of one item.
        /// </summary>
        public static IEnumerable<T> Return<T>(T value)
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
    }
}
