/*
 * Keeps one integer key per position and hands out keys from a counter that starts at 1 and only
 * increases, so a deleted key is never issued again. For example, size 3 gives 1,2,3; DeleteAt(1)
 * leaves 1,3; InsertAt(0) gives 4,1,3.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
	public class UniqueKeyList
	{
		private readonly List<int> _keys = new List<int>();
		private int _nextKey = 1;

		public UniqueKeyList(int initialsize)
		{
			Resize(initialsize);
		}

		public int Count => _keys.Count;

		public int Key(int index)
		{
			return _keys[index];
		}

		public void Resize(int count)
		{
			if (_keys.Count > count)
			{
				_keys.RemoveRange(count, _keys.Count - count);
			}
			else if (_keys.Count < count)
			{
				int add = count - _keys.Count;
				_keys.AddRange(Enumerable.Range(_nextKey, add));
				_nextKey += add;
			}
		}

		public void DeleteAt(int index)
		{
			_keys.RemoveAt(index);
		}

		public void InsertAt(int index)
		{
			_keys.Insert(index, _nextKey++);
		}

		public void Swap(int idx1, int idx2)
		{
			int temp = _keys[idx1];
			_keys[idx1] = _keys[idx2];
			_keys[idx2] = temp;
		}
	}
}
