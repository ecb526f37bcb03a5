/*
 * Presents a read-only projection of an inner list. One function derives the view's length from
 * the inner length, and another maps each view index to an inner index. Count, enumeration,
 * Contains, CopyTo and the indexer recompute through both functions against the inner list on each
 * call. IndexOf instead uses a map from item to view index that is built once in the constructor.
 * Every mutating member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// Provides a view of an IList, projecting it through a function.
    /// </summary>
    /// <remarks>
    /// Note this performs for instance a method per item, not a method per index.
    /// </remarks>
    public class SelectedListView<T> : IList<T>
    {
        private readonly IList<T> _innerList;
        private readonly Func<int, int> _outerIndexToInnerIndex;
        private readonly Func<int, int> _innerLengthToOuterLength;
        private readonly Dictionary<T, int> _itemToOuterIndexMap;

        public SelectedListView(IList<T> innerList, Func<int, int> outerIndexToInnerIndex, Func<int, int> innerLengthToOuterLength, IEqualityComparer<T> comparer)
        {
            _innerList = innerList;
            _outerIndexToInnerIndex = outerIndexToInnerIndex;
            _innerLengthToOuterLength = innerLengthToOuterLength;
            _itemToOuterIndexMap = new Dictionary<T, int>( comparer );
            // For example, with an inner list [a, b, c, d, e, f], a length function n => n / 2 and
            // an index function i => 2 * i, the view is [a, c, e] with Count 3.
            int outerCount = _innerLengthToOuterLength(_innerList.Count);
            for (int i = 0; i < outerCount; i++)
            {
                int innerIndex = _outerIndexToInnerIndex( i );
                T item = _innerList[innerIndex];
                // When an item, as judged by the comparer, appears at several view positions, the
                // earliest one is kept, so IndexOf returns the first occurrence.
                if (!_itemToOuterIndexMap.ContainsKey(item))
                {
                    _itemToOuterIndexMap[item] = i;
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            int outerCount = _innerLengthToOuterLength(_innerList.Count);
            for (int i = 0; i < outerCount; i++)
            {
                yield return _innerList[_outerIndexToInnerIndex(i)];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add( T item )
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains( T item )
        {
            int outerCount = _innerLengthToOuterLength(_innerList.Count);
            for (int i = 0; i < outerCount; i++)
            {
                // Compares with the item's own Equals, not with the comparer given to the
                // constructor.
                if (_innerList[_outerIndexToInnerIndex(i)].Equals(item))
                {
                    return true;
                }
            }

            return false;
        }

        public void CopyTo( T[] array, int arrayIndex )
        {
            int outerCount = _innerLengthToOuterLength(_innerList.Count);
            for (int i = 0; i < outerCount; i++)
            {
                // Writes Count items starting at arrayIndex, so the target array must have room
                // for all of them.
                array[arrayIndex++] = _innerList[_outerIndexToInnerIndex(i)];
            }
        }

        public bool Remove( T item )
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return _innerLengthToOuterLength(_innerList.Count); }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf( T item )
        {
            // Reflects the inner list as it was at construction. An item not found there gives -1.
            var result = _itemToOuterIndexMap.TryFind(item);
            if (result.IsSuccess)
            {
                return result.Value;
            }

            return -1;
        }

        public void Insert( int index, T item )
        {
            throw new NotSupportedException();
        }

        public void RemoveAt( int index )
        {
            throw new NotSupportedException();
        }

        public T this[int index]
        {
            get { return _innerList[_outerIndexToInnerIndex(index)]; }
            set { throw new NotSupportedException(); }
        }
    }
}
