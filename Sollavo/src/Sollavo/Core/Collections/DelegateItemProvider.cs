/*
 * Implements the item provider contract by forwarding each member to a caller-assigned delegate
 * property, so a provider can be built from lambdas without writing a subclass. An unassigned
 * delegate only fails when its member is used: the InvokeOrThrow helpers then throw
 * ArgumentNullException rather than a NullReferenceException.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Collections
{
	public class DelegateItemProvider<TKey, TItem> : IItemProvider<TKey, TItem>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TItem : IIdentifiable<TKey>
	{
		public Func<int> CountDelegate { get; set; }
		public Func<IEnumerable<TItem>> ItemsDelegate { get; set; }
		public Func<IEnumerable<TItem>> SortedItemsDelegate { get; set; }
		public Func<TKey, TItem> GetItemDelegate { get; set; }
		public Func<TKey, TItem> GetOrCreateItemDelegate { get; set; }
		public Func<TKey, TKey, bool> ChangeKeyDelegate { get; set; }
		public Func<TKey, bool> DeleteDelegate { get; set; }
		public Func<TKey, bool> IsCreatedDelegate { get; set; }

		/// <summary>
		/// Shared guard behind the forwarding members; the three overloads differ only in how many
		/// arguments they pass on.
		/// </summary>
		private T InvokeOrThrow<T>(Func<T> func)
		{
			if (func == null)
				throw new ArgumentNullException("DelegateItemProvider member not delegated");

			return func();
		}

		private T InvokeOrThrow<T, TParam>(Func<TParam, T> func, TParam param)
		{
			if (func == null)
				throw new ArgumentNullException("DelegateItemProvider member not delegated");

			return func(param);
		}

		private T InvokeOrThrow<T, TParam1, TParam2>(Func<TParam1, TParam2, T> func, TParam1 param1, TParam2 param2)
		{
			if (func == null)
				throw new ArgumentNullException("DelegateItemProvider member not delegated");

			return func(param1, param2);
		}

		public int Count => InvokeOrThrow(CountDelegate);

		public IEnumerable<TItem> Items => InvokeOrThrow(ItemsDelegate);

		public IEnumerable<TItem> SortedItems => InvokeOrThrow(SortedItemsDelegate);

		public TItem GetItem(TKey key)
		{
			return InvokeOrThrow(GetItemDelegate, key);
		}

		public TItem GetOrCreateItem(TKey key, out bool created)
		{
			// IsCreatedDelegate is queried before GetOrCreateItemDelegate runs, so it sees the
			// state before any creation; when it is unset, created is always false.
			if (IsCreatedDelegate != null)
				created = IsCreatedDelegate(key);
			else
				created = false;

			return InvokeOrThrow(GetOrCreateItemDelegate, key);
		}

		public bool ChangeKey(TKey oldKey, TKey newKey)
		{
			return InvokeOrThrow(ChangeKeyDelegate, oldKey, newKey);
		}

		public bool Delete(TKey key)
		{
			return InvokeOrThrow(DeleteDelegate, key);
		}

		/// <summary>
		/// Reported as writable whichever delegates are assigned.
		/// </summary>
		public bool IsReadOnly => false;
	}
}
