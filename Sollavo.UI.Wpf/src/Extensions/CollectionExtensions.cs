using System.Collections.Generic;

namespace Sollavo.UI.Wpf.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>Replaces the collection's items with the given ones.</summary>
        public static void ClearAndAddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            collection.Clear();
            collection.AddRange(items);
        }
    }
}
