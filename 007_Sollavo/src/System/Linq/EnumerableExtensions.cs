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
        /// Pairs each item (Value) with its position (Key), counting from start.
        /// </summary>
        public static IEnumerable<KeyValuePair<int, T>> WithIndex<T>(this IEnumerable<T> source, int start = 0)
        {
            var index = start;
            foreach (var item in source)
                yield return new KeyValuePair<int, T>(index++, item);
        }
    }
}
