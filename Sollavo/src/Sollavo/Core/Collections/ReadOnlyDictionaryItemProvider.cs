/*
 * A DictionaryItemProvider that reports itself as read-only and otherwise behaves like its base;
 * both constructors pass their arguments on unchanged.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Collections
{
    public class ReadOnlyDictionaryItemProvider<TKey, TItem> : DictionaryItemProvider<TKey, TItem> where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey>
    {
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Unlike ItemProvider.Create, this overload needs a concrete Dictionary rather than any
        /// IDictionary, and the comparer overload below takes no dictionary at all.
        /// </summary>
        public ReadOnlyDictionaryItemProvider(Func<TKey, TItem> createItem, Action<TItem, TKey> changeItemKey = null, Action<TItem> onDeleteItem = null, Dictionary<TKey, TItem> dictionary = null) : base(createItem, changeItemKey, onDeleteItem, dictionary)
        {
        }
        public ReadOnlyDictionaryItemProvider(IEqualityComparer<TKey> comparer, Func<TKey, TItem> createItem, Action<TItem, TKey> changeItemKey = null, Action<TItem> onDeleteItem = null) : base(comparer, createItem, changeItemKey, onDeleteItem)
        {
        }
    }
    
}
