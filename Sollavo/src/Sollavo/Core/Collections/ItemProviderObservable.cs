/*
 * Passes every call to an inner item provider and uses Rx subjects to publish an event for each
 * successful create, re-key or delete made through this wrapper. Reads are forwarded untouched.
 * Enabled only controls publishing; the changes still happen while it is false. Dispose completes
 * all four streams.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// Wraps an item provider that reports no changes and reports the changes made through this
	/// wrapper. Changes made to the inner provider directly are not seen; nothing reports
	/// ItemsModified, since the wrapper cannot see item contents change.
	/// </summary>
	public class ItemProviderObservable<TKey, TItem> : IItemProvider<TKey, TItem>, IItemProviderChanges<TKey, TItem>, IDisposable
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		private readonly IItemProvider<TKey, TItem> _inner;
		private readonly Subject<TItem> _itemsAdded = new Subject<TItem>();
		private readonly Subject<TKey> _itemsDeleted = new Subject<TKey>();
		private readonly Subject<TItem> _itemsModified = new Subject<TItem>();
		private readonly Subject<Tuple<TKey, TKey>> _keyChanges = new Subject<Tuple<TKey, TKey>>();

		public ItemProviderObservable(IItemProvider<TKey, TItem> inner)
		{
			_inner = inner ?? throw new ArgumentNullException(nameof(inner));
		}

		public int Count => _inner.Count;

		public IEnumerable<TItem> Items => _inner.Items;

		public IEnumerable<TItem> SortedItems => _inner.SortedItems;

		public bool IsReadOnly => _inner.IsReadOnly;

		public TItem GetItem(TKey key) => _inner.GetItem(key);

		public TItem GetOrCreateItem(TKey key, out bool created)
		{
			var item = _inner.GetOrCreateItem(key, out created);
			// Only a true created is reported, so fetching an existing item sends nothing, and the
			// event fires after the inner provider has stored the item.
			if (created && Enabled)
				_itemsAdded.OnNext(item);
			return item;
		}

		public bool ChangeKey(TKey oldKey, TKey newKey)
		{
			var changed = _inner.ChangeKey(oldKey, newKey);
			// Publishes the pair as the caller passed it. A re-key to the same key returns true
			// from providers such as ItemProviderBase and is published too.
			if (changed && Enabled)
				_keyChanges.OnNext(Tuple.Create(oldKey, newKey));
			return changed;
		}

		public bool Delete(TKey key)
		{
			var deleted = _inner.Delete(key);
			if (deleted && Enabled)
				_itemsDeleted.OnNext(key);
			return deleted;
		}

		public IObservable<TItem> ItemsAdded => _itemsAdded;

		public IObservable<TKey> ItemsDeleted => _itemsDeleted;

		public IObservable<TItem> ItemsModified => _itemsModified;

		public IObservable<Tuple<TKey, TKey>> KeyChanges => _keyChanges;

		public bool Enabled { get; set; } = true;

		/// <summary>
		/// Completes the streams but not the inner provider. Later changes through the wrapper
		/// still apply, but OnNext on a completed Rx subject reaches no observer.
		/// </summary>
		public void Dispose()
		{
			_itemsAdded.OnCompleted();
			_itemsDeleted.OnCompleted();
			_itemsModified.OnCompleted();
			_keyChanges.OnCompleted();
		}
	}
}
