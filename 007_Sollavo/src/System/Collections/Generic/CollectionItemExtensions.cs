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
    }
}
