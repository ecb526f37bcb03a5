/*
 * Factory entry points that let callers get a provider without naming the concrete provider class.
 */
using System;
using System.Collections.Generic;
namespace Sollavo.Core.Collections
{
    public static class ItemProvider
    {
        /// <summary>
        /// Every optional argument, including a null dictionary, is passed straight on to
        /// DictionaryItemProvider; changeItemKey is optional because the items here do not have to
        /// support key changes.
        /// </summary>
        public static IItemProvider<TKey, TItem> Create<TKey, TItem>(Func<TKey, TItem> createItem, Action<TItem, TKey> changeItemKey = null, Action<TItem> onDeleteItem = null, IDictionary<TKey, TItem> dictionary = null) where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey>
        {
            return new DictionaryItemProvider<TKey, TItem>(createItem, changeItemKey, onDeleteItem, dictionary);
        }

        /// <summary>
        /// No key-change delegate is taken: the ISupportsKeyChange constraint lets
        /// DictionaryItemProvider2 ask each item to change its own key.
        /// </summary>
        public static IItemProvider<TKey, TItem> Create2<TKey, TItem>(Func<TKey, TItem> createItem, Action<TItem> onDeleteItem = null) where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey>, ISupportsKeyChange<TKey>
        {
            return new DictionaryItemProvider2<TKey, TItem>(createItem, onDeleteItem);
        }

        public static IItemProvider<TKey, TItem> Empty<TKey, TItem>() where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey>
        {
            return EmptyItemProvider<TKey, TItem>.Default;
        }
    }
    
}
