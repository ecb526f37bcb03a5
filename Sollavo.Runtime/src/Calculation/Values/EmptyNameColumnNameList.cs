/*
 * A read-only string list of a given length with no backing storage, in which every element is the
 * empty string. Reads are answered from the stored size alone. Add, Clear, Remove, Insert,
 * RemoveAt and the indexer setter throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Sollavo.Runtime.Calculation.Values
{
	public class EmptyNameColumnNameList : IList<string>
	{
		private readonly int _size;

		public EmptyNameColumnNameList(int size)
		{
			_size = size;
		}


		public IEnumerator<string> GetEnumerator()
		{
			return new EmptyNameListEnum(_size);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#region Implementation of ICollection<string>

		public void Add(string item)
		{
			throw new NotSupportedException();
		}

		public void Clear()
		{
			throw new NotSupportedException();
		}

		public bool Contains(string item)
		{
			// True for both null and "", because IsNullOrEmpty accepts either, but only when the
			// list has at least one element. For size 0 the result is false.
			return String.IsNullOrEmpty(item) && _size > 0;
		}

		public void CopyTo(string[] array, int arrayIndex)
		{
			// Writes _size empty strings from arrayIndex onward. For example, size 3 at index 2
			// fills slots 2, 3 and 4.
			for (int a = 0; a < _size; a++)
			{
				array[arrayIndex + a] = "";
			}
		}

		public bool Remove(string item)
		{
			throw new NotSupportedException();
		}

		public int Count => _size;

		public bool IsReadOnly => true;

		#endregion

		#region Implementation of IList<string>

		/// <summary>
		/// Every element is "", so the first match is always index 0. Any non-empty item, or an
		/// empty list, gives -1.
		/// </summary>
		public int IndexOf(string item)
		{
			if (String.IsNullOrEmpty(item))
			{
				if (_size <= 0)
				{
					return -1;
				}

				return 0;
			}

			return -1;
		}

		public void Insert(int index, string item)
		{
			throw new NotSupportedException();
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		public string this[int index]
		{
			// Returns "" for any index without checking it against Count.
			get { return ""; }
			set { throw new NotSupportedException(); }
		}

		#endregion

		#region EmptyNameListEnum class

		/// <summary>
		/// Counts positions up to the size and yields "" at each one. For size 2, MoveNext returns
		/// true twice and then false until Reset sets the counter back to 0.
		/// </summary>
		private class EmptyNameListEnum : IEnumerator<string>
		{
			private readonly int _size;
			private          int _curr;


			internal EmptyNameListEnum(int size)
			{
				_size = size;
				_curr = 0;
			}

			#region IEnumerator Members

			public void Dispose()
			{
			}

			public bool MoveNext()
			{
				if (_curr < _size)
				{
					_curr++;
					return true;
				}

				return false;
			}

			public void Reset()
			{
				_curr = 0;
			}

			public string Current
			{
				get { return ""; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			#endregion
		}

		#endregion EmptyNameListEnum class
	}
}
