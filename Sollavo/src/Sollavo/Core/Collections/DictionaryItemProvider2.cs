/*
 * Builds an item provider over a fresh Dictionary whose items rename themselves: the key-change
 * step handed to ItemProviderBase just asks the item to change its own key. The companion class
 * describes one key change as an action, the old key and the new key.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Collections
{
    public class DictionaryItemProvider2<TKey, TItem> : ItemProviderBase<TKey, TItem> where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey>, ISupportsKeyChange<TKey>
    {
        public DictionaryItemProvider2(Func<TKey, TItem> createItem, Action<TItem> onDeleteItem = null)
            : base(new Dictionary<TKey, TItem>(), createItem, ChangeItemKey, onDeleteItem)
        {
        }

        public DictionaryItemProvider2(IEqualityComparer<TKey> comparer, Func<TKey, TItem> createItem,
            Action<TItem> onDeleteItem = null)
            : base(new Dictionary<TKey, TItem>(comparer), createItem, ChangeItemKey, onDeleteItem)
        {
        }

        /// <summary>
        /// Static because a constructor initializer cannot reference instance members, yet this
        /// method has to be passed to the base constructor.
        /// </summary>
        private static void ChangeItemKey(TItem item, TKey key)
        {
            item.ChangeKey(key);
        }
    }

    /// <summary>
    /// TKey变化数据结构
    /// </summary>
    public class ItemProviderCollectionChange<TKey> where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// 动作类型
        /// </summary>
        public ItemProviderDeltaAction Action { get; set; }

        /// <summary>
        /// 数据ID
        /// </summary>
        public TKey Id { get; set; }

        /// <summary>
        /// 数据新ID
        /// </summary>
        public TKey NewId { get; set; }
    }
}
