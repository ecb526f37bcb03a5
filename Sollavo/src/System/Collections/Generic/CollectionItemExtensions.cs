namespace System.Collections.Generic
{
    public static class CollectionItemExtensions
    {
        /// <summary>
        /// Adds the items one by one, in order, to any collection (List has its own AddRange).
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// A new list of the items from start to the end of the list.
        /// </summary>
        public static IList<T> SubList<T>(this IList<T> list, int start)
        {
            return list.SubList(start, list.Count - start);
        }

        /// <summary>
        /// A new list of count items from start.
        /// </summary>
        public static IList<T> SubList<T>(this IList<T> list, int start, int count)
        {
            var result = new List<T>(count);
            for (int i = start; i < start + count; ++i)
            {
                result.Add(list[i]);
            }
            return result;
        }
        /// <summary>
        /// The index of the first item that matches, or -1.
        /// </summary>
        public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (match(list[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The last item of the list.
        /// </summary>
        public static T LastItem<T>(this IList<T> list)
        {
            return list[list.Count - 1];
        }

        /// <summary>
        /// The index of the first item equal to value under the comparison, or -1.
        /// </summary>
        public static int IndexOf(this IList<string> list, string value, StringComparison comparison)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (string.Equals(list[i], value, comparison))
                {
                    return i;
                }
            }
            return -1;
        }
    }

}
