/*
 * Static helper that lets the compiler infer the generic type arguments from primary and
 * secondary, which a constructor call cannot do.
 */
using System;

namespace Sollavo.Core.Collections
{
    public static class MergedItemProvider
    {
        public static IItemProvider<TKey, TItem> Create<TKey, TItem>(IItemProvider<TKey, TItem> primary, IItemProvider<TKey, TItem> secondary) where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : class, IIdentifiable<TKey>
        {
            return new MergedItemProvider<TKey, TItem>(primary, secondary);
        }
    }
}
