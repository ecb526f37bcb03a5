/*
 * Shows the column names of several arrays as one read-only list, laid end to end in array order.
 * The count is summed once in the constructor, whereas enumeration, lookup and indexing read each
 * array's ColumnNames on every call. Every mutator throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ConcatenatedColumnNames : IList<string>
    {
        private readonly IList<IValueArray> _arrays;
        private readonly int _count;

        public ConcatenatedColumnNames(IList<IValueArray> arrays)
        {
            _arrays = arrays;
            _count = 0;
            foreach (var array in arrays)
            {
                // If an array's column names change later, Count keeps this value.
                _count += array.ColumnNames.Count;
            }
        }
        public IEnumerator<string> GetEnumerator()
        {
            foreach (var array in _arrays)
            {
                foreach (var name in array.ColumnNames)
                {
                    yield return name;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(string item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(string item)
        {
            foreach (var array in _arrays)
            {
                if (array.ColumnNames.Contains(item))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            foreach (var a in _arrays)
            {
                // Each array's block is copied at a running offset, so the blocks sit next to each
                // other in the target.
                a.ColumnNames.CopyTo(array, arrayIndex);
                arrayIndex += a.ColumnNames.Count;
            }
        }

        public bool Remove(string item)
        {
            throw new NotImplementedException();
        }

        public int Count => _count;

        public bool IsReadOnly => true;

        public int IndexOf(string item)
        {
            var pos = 0;
            foreach (var array in _arrays)
            {
                var res = array.ColumnNames.IndexOf(item);
                if (res != -1)
                {
                    // The first match wins. With blocks of 3 and 2 names, a name at index 1 of the
                    // second block gives 1 + 3 = 4.
                    return res + pos;
                }
                pos += array.ColumnNames.Count;
            }
            return -1;
        }

        public void Insert(int index, string item)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public string this[int index]
        {
            get
            {
                // Reduces the index block by block. With blocks of 3 and 2 names, index 4 passes
                // the first block (4 - 3 = 1) and returns name 1 of the second.
                foreach (var array in _arrays)
                {
                    var count = array.ColumnNames.Count;
                    if (index < count)
                    {
                        return array.ColumnNames[index];
                    }
                    index -= count;
                }
                // Reached when the index is at or past the summed column count of all blocks.
                throw new IndexOutOfRangeException();
            }
            set { throw new NotImplementedException(); }
        }
    }
}
