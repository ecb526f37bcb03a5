/*
 * Keeps items in a dictionary supplied by the subclass and implements the provider operations over
 * it. GetOrCreateItem calls createItem only for a missing key and stores the result. ChangeKey
 * moves the entry and tells the item its new key through changeItemKey. Delete removes the entry
 * and then notifies the item. Subclasses reach the storage directly through Dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// An item provider over a dictionary. New items come from the createItem callback; the
	/// optional callbacks tell an item its new key and that it was deleted.
	/// </summary>
	public abstract class ItemProviderBase<TKey, TItem> : IItemProvider<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		private readonly IDictionary<TKey, TItem> _items;
		private readonly Func<TKey, TItem> _createItem;
		private readonly Action<TItem, TKey> _changeItemKey;
		private readonly Action<TItem> _onDeleteItem;

		protected ItemProviderBase(IDictionary<TKey, TItem> items, Func<TKey, TItem> createItem,
			Action<TItem, TKey> changeItemKey = null, Action<TItem> onDeleteItem = null)
		{
			_items = items ?? throw new ArgumentNullException(nameof(items));
			_createItem = createItem;
			_changeItemKey = changeItemKey;
			_onDeleteItem = onDeleteItem;
		}

		protected IDictionary<TKey, TItem> Dictionary => _items;

		public virtual int Count => _items.Count;

		public virtual IEnumerable<TItem> Items => _items.Values;

		/// <summary>
		/// Sorts by the TKey comparison on every enumeration, so each read costs a full sort.
		/// </summary>
		public virtual IEnumerable<TItem> SortedItems => _items.OrderBy(p => p.Key).Select(p => p.Value);

		public virtual TItem GetItem(TKey key)
		{
			TItem item;
			return _items.TryGetValue(key, out item) ? item : default(TItem);
		}

		public virtual TItem GetOrCreateItem(TKey key, out bool created)
		{
			TItem item;
			if (_items.TryGetValue(key, out item))
			{
				created = false;
				return item;
			}

			// A provider built without createItem still serves lookups, but it throws on the first
			// miss here; keys that already exist never reach this check.
			if (_createItem == null)
				throw new InvalidOperationException("This item provider cannot create items.");

			item = _createItem(key);
			_items.Add(key, item);
			created = true;
			return item;
		}

		public virtual bool ChangeKey(TKey oldKey, TKey newKey)
		{
			TItem item;
			if (!_items.TryGetValue(oldKey, out item))
				return false;
			// Re-keying to the same key succeeds without calling changeItemKey, but only after the
			// old key was found, so a missing key still gives false.
			if (oldKey.Equals(newKey))
				return true;
			if (_items.ContainsKey(newKey))
				return false;

			_items.Remove(oldKey);
			_changeItemKey?.Invoke(item, newKey);
			_items.Add(newKey, item);
			return true;
		}

		public virtual bool Delete(TKey key)
		{
			TItem item;
			if (!_items.TryGetValue(key, out item))
				return false;

			_items.Remove(key);
			_onDeleteItem?.Invoke(item);
			return true;
		}

		public virtual bool IsReadOnly => false;
	}
}
