using System;
using System.Collections.Generic;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// A keyed collection of items that know their own key. Items can be looked up, created on
	/// demand, re-keyed and deleted; Items is in storage order and SortedItems in key order.
	/// </summary>
	public interface IItemProvider<TKey, out TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		int Count { get; }

		IEnumerable<TItem> Items { get; }

		IEnumerable<TItem> SortedItems { get; }

		/// <summary>
		/// The item with the key, or the default (null) when there is none.
		/// </summary>
		TItem GetItem(TKey key);

		/// <summary>
		/// The item with the key, created first when there is none; created tells which.
		/// </summary>
		TItem GetOrCreateItem(TKey key, out bool created);

		/// <summary>
		/// Moves an item to a new key; false when there is no item under the old key or the new
		/// key is taken.
		/// </summary>
		bool ChangeKey(TKey oldKey, TKey newKey);

		/// <summary>
		/// Removes the item with the key; false when there was none.
		/// </summary>
		bool Delete(TKey key);

		bool IsReadOnly { get; }
	}
}
