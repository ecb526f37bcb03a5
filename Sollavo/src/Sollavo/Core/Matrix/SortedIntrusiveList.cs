using System;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// A list kept in the order of its comparison; an item equal to others goes after them.
	/// Items are removed by identity or by a test, and taken from the front.
	/// </summary>
	public class SortedIntrusiveList<T> where T : class
	{
		private readonly List<T> _items = new List<T>();
		private readonly Comparison<T> _comparison;

		public SortedIntrusiveList(Comparison<T> comparison)
		{
			_comparison = comparison ?? throw new ArgumentNullException(nameof(comparison));
		}

		/// <summary>
		/// The items in order. The list itself is handed out, so it must not be changed while
		/// this is being enumerated.
		/// </summary>
		public IEnumerable<T> Items => _items;

		public int Count => _items.Count;

		public bool IsEmpty => _items.Count == 0;

		public void Add(T item)
		{
			// Binary search for the first item greater than the new one.
			int low = 0, high = _items.Count;
			while (low < high)
			{
				var mid = (low + high) / 2;
				if (_comparison(_items[mid], item) <= 0)
					low = mid + 1;
				else
					high = mid;
			}
			_items.Insert(low, item);
		}

		/// <summary>
		/// Adds every item of the other list; the other list is left as it was.
		/// </summary>
		public void AddFrom(SortedIntrusiveList<T> other)
		{
			foreach (var item in other._items.ToArray())
				Add(item);
		}

		public T PopFront()
		{
			if (_items.Count == 0)
				throw new InvalidOperationException("The list is empty.");
			var item = _items[0];
			_items.RemoveAt(0);
			return item;
		}

		/// <summary>
		/// Removes this very item; false when it is not in the list.
		/// </summary>
		public bool Remove(T item)
		{
			for (var i = 0; i < _items.Count; i++)
			{
				if (ReferenceEquals(_items[i], item))
				{
					_items.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes every item that passes the test and returns how many went.
		/// </summary>
		public int Remove(Func<T, bool> predicate)
		{
			return _items.RemoveAll(item => predicate(item));
		}

		public void Clear()
		{
			_items.Clear();
		}
	}
}
