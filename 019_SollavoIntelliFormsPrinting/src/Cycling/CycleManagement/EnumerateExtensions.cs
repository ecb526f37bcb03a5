using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Turns a single item into a sequence, so it can be filtered and chained like any other.
    /// </summary>
    internal static class EnumerateExtensions
    {
        /// <summary>
        /// A sequence of the one item, null included.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(this T item)
        {
            yield return item;
        }
    }
}
