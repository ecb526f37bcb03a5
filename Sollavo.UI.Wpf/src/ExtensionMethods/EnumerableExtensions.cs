using System;
using System.Collections.Generic;

namespace Sollavo.UI.Wpf.ExtensionMethods
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs action on each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
