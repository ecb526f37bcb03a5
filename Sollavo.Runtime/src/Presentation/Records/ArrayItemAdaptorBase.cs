using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Exposes the items kept in a record's array by key, for an ArrayItemProvider.
    /// </summary>
    public interface IArrayItemAdaptor<in TKey, out TItem>
    {
        int Count { get; }

        IEnumerable<TItem> Items { get; }

        /// <summary>
        /// The item with the key, or null when the array holds none.
        /// </summary>
        TItem GetItem(TKey key);
    }

    public abstract class ArrayItemAdaptorBase<TKey, TItem> : IArrayItemAdaptor<TKey, TItem>
    {
        public abstract int Count { get; }

        public abstract IEnumerable<TItem> Items { get; }

        public abstract TItem GetItem(TKey key);
    }
}
