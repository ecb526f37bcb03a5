using System;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// For each cell in a matrix, store a unique set of values that
    /// are registered for that cell
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MatrixRangeSetWithDataList<T> : MatrixRangeSet<IList<T>>
    {
        private readonly bool _preventDuplicates;
        private readonly Action<MatrixRange> _onRangeRemoved;

        public MatrixRangeSetWithDataList(bool allowDuplicates)
        {
            _preventDuplicates = !allowDuplicates;
        }

        public MatrixRangeSetWithDataList(bool allowDuplicates, Action<MatrixRange> onRangeAdded,
            Action<MatrixRange> onRangeRemoved) : base(onRangeAdded)
        {
            _preventDuplicates = !allowDuplicates;
            _onRangeRemoved = onRangeRemoved;
        }
        

        public void Add(MatrixRange newRange, T value)
        {
            // The data of every cell covered by newRange gets value appended; cells that were not
            // covered start as a one-item list.
            UpdateRange(newRange, new List<T>() {value}, list => UpdateList(list, value));
        }

        private IList<T> UpdateList(IList<T> oldList, T value)
        {
            // When duplicates are allowed, value is appended again even if it is already there.
            if (_preventDuplicates && oldList.Contains(value))
            {
                return oldList;
            }

            // A new list is returned, not a change to oldList. A piece split from the same range
            // keeps the old list, so changing it in place would alter those other cells too.
            return new List<T>(oldList) {value};
        }


        public void Add(MatrixPos pos, T value)
        {
            UpdateRange(pos.AsRange(), new List<T>() {value}, list => UpdateList(list, value));
        }

        /// <summary>
        /// Removes value from the range's list in place. It returns true, and reports the range as
        /// removed, once the list becomes empty, so Remove then drops it.
        /// </summary>
        public bool Remover(MatrixRangeWithData<IList<T>> r, T value)
        {
            // Remove all empty ranges (not just the one that contained the value) because we know they're no longer valid.
            if (r.Data.Count == 0 || (r.Data.Remove(value) && r.Data.Count == 0))
            {
                _onRangeRemoved?.Invoke(r.Range);
                return true;
            }
            return false;
        }
        
        public void Remove(T value)
        {
            Ranges.Remove(r => Remover(r, value));
        }
    }
}
