using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// An item provider whose storage is only made when the first item is created, so the many
	/// objects that carry one but never fill it stay small. The traits create, re-key and delete
	/// the items.
	/// </summary>
	public class LazyItemProvider<TKey, TItem, TTraits> : IItemProvider<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
		where TTraits : IItemProviderTraits<TKey, TItem>, new()
	{
		private static readonly TTraits Traits = new TTraits();

		private Dictionary<TKey, TItem> _items;

		public int Count => _items?.Count ?? 0;

		public IEnumerable<TItem> Items => _items?.Values ?? Enumerable.Empty<TItem>();

		public IEnumerable<TItem> SortedItems =>
			_items == null ? Enumerable.Empty<TItem>() : _items.OrderBy(p => p.Key).Select(p => p.Value);

		public TItem GetItem(TKey key)
		{
			TItem item;
			return _items != null && _items.TryGetValue(key, out item) ? item : default(TItem);
		}

		public TItem GetOrCreateItem(TKey key, out bool created)
		{
			TItem item;
			if (_items != null && _items.TryGetValue(key, out item))
			{
				created = false;
				return item;
			}

			item = Traits.CreateItem(key);
			(_items ?? (_items = new Dictionary<TKey, TItem>())).Add(key, item);
			created = true;
			return item;
		}

		public bool ChangeKey(TKey oldKey, TKey newKey)
		{
			TItem item;
			if (_items == null || !_items.TryGetValue(oldKey, out item))
				return false;
			if (oldKey.Equals(newKey))
				return true;
			if (_items.ContainsKey(newKey))
				return false;

			Traits.ChangeItemKey(item, newKey);
			_items.Remove(oldKey);
			_items.Add(newKey, item);
			return true;
		}

		public bool Delete(TKey key)
		{
			TItem item;
			if (_items == null || !_items.TryGetValue(key, out item))
				return false;

			_items.Remove(key);
			Traits.OnDeleteItem(item);
			return true;
		}

		public bool IsReadOnly => false;
	}
}
