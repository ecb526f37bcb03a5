using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// Shows an inner item provider under other keys and item types. Subclasses say how an inner
	/// item is wrapped and how keys map both ways; every call is handed on to the inner provider.
	/// A subclass may set _inner after the base constructor has run.
	/// </summary>
	public abstract class ItemProviderAdapter<TInnerKey, TOuterKey, TInnerItem, TOuterItem> : IItemProvider<TOuterKey, TOuterItem>
		where TInnerKey : IComparable<TInnerKey>, IEquatable<TInnerKey>
		where TOuterKey : IComparable<TOuterKey>, IEquatable<TOuterKey>
		where TInnerItem : IIdentifiable<TInnerKey>
		where TOuterItem : IIdentifiable<TOuterKey>
	{
		protected IItemProvider<TInnerKey, TInnerItem> _inner;

		protected ItemProviderAdapter(IItemProvider<TInnerKey, TInnerItem> inner)
		{
			_inner = inner;
		}

		protected abstract TOuterItem WrapItem(TInnerItem innerItem);

		protected abstract TOuterKey WrapKey(TInnerKey innerKey);

		protected abstract TInnerKey UnWrapKey(TOuterKey outerKey);

		private TOuterItem WrapOrDefault(TInnerItem innerItem)
		{
			return EqualityComparer<TInnerItem>.Default.Equals(innerItem, default(TInnerItem))
				? default(TOuterItem)
				: WrapItem(innerItem);
		}

		public virtual int Count => _inner.Count;

		public virtual IEnumerable<TOuterItem> Items => _inner.Items.Select(WrapItem);

		public virtual IEnumerable<TOuterItem> SortedItems => Items.OrderBy(i => i.Id);

		public virtual TOuterItem GetItem(TOuterKey key)
		{
			return WrapOrDefault(_inner.GetItem(UnWrapKey(key)));
		}

		public virtual TOuterItem GetOrCreateItem(TOuterKey key, out bool created)
		{
			return WrapOrDefault(_inner.GetOrCreateItem(UnWrapKey(key), out created));
		}

		public virtual bool ChangeKey(TOuterKey oldKey, TOuterKey newKey)
		{
			return _inner.ChangeKey(UnWrapKey(oldKey), UnWrapKey(newKey));
		}

		public virtual bool Delete(TOuterKey key)
		{
			return _inner.Delete(UnWrapKey(key));
		}

		public virtual bool IsReadOnly => _inner.IsReadOnly;
	}
}
