/*
 * Supplies an item provider backed by a dictionary, handing item creation, key changes and
 * deletion callbacks unchanged to ItemProviderBase.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Collections {
    public class DictionaryItemProvider<TKey, TItem> : ItemProviderBase<TKey, TItem>
        where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey> {
        /// <summary>
        /// A passed dictionary is used as is, not copied; null falls back to a new Dictionary with
        /// the default key comparer.
        /// </summary>
        public DictionaryItemProvider(Func<TKey, TItem> createItem, Action<TItem, TKey> changeItemKey = null,
            Action<TItem> onDeleteItem = null, IDictionary<TKey, TItem> dictionary = null) :
            base(dictionary ?? new Dictionary<TKey, TItem>(), createItem, changeItemKey, onDeleteItem) { }

        /// <summary>
        /// Always starts from a new empty Dictionary using the given key comparer.
        /// </summary>
        public DictionaryItemProvider(IEqualityComparer<TKey> comparer, Func<TKey, TItem> createItem,
            Action<TItem, TKey> changeItemKey = null, Action<TItem> onDeleteItem = null) : base(
            new Dictionary<TKey, TItem>(comparer), createItem, changeItemKey, onDeleteItem) { }
    }
}
