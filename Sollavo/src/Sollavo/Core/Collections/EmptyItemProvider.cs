/*
 * Supplies a read-only provider that holds nothing: reads give zero, empty sequences or default,
 * changes return false, and GetOrCreateItem throws because nothing can be created.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Sollavo.Core.Collections
{
	public class EmptyItemProvider<TKey, TValue> : IItemProvider<TKey, TValue>
		where TKey : IComparable<TKey>, IEquatable<TKey>
		where TValue : IIdentifiable<TKey>

	{
		/// <summary>
		/// The class has no state, so one shared instance per type pair is enough.
		/// </summary>
		public static readonly IItemProvider<TKey, TValue> Default = new EmptyItemProvider<TKey, TValue>();

		public int Count => 0;

		public IEnumerable<TValue> Items => Enumerable.Empty<TValue>();

		public IEnumerable<TValue> SortedItems => Enumerable.Empty<TValue>();

		public TValue GetItem(TKey key)
		{
			return default;
		}
		
		public TValue GetOrCreateItem(TKey key, out bool created)
		{
			throw new InvalidOperationException();
		}

		public bool ChangeKey(TKey oldKey, TKey newKey)
		{
			return false;
		}

		public bool Delete(TKey key)
		{
			return false;
		}

		public bool IsReadOnly => true;
	}

}
