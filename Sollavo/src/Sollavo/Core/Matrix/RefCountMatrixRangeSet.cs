/*
 * Counts for each cell how many times it was added: Add merges a range with 1 for fresh cells and
 * +1 for stored ones, while Remove merges with 0 for fresh cells and -1 for stored ones.
 * KeepPredicate then drops ranges whose count is not above zero, reporting those that reach
 * exactly zero.
 */
using System;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// Stores integer values for each matrix that are incremented/decremented
    /// as new or old ranges are added
    /// </summary>
    public class RefCountMatrixRangeSet : MatrixRangeSet<int>
    {
        private readonly Action<MatrixRange> _onRangeRemoved;

        public RefCountMatrixRangeSet()
        {
        }

        public RefCountMatrixRangeSet(Action<MatrixRange> onRangeAdded, Action<MatrixRange> onRangeRemoved) :
            base(onRangeAdded)
        {
            _onRangeRemoved = onRangeRemoved;
        }


        public void Add(MatrixRange newRange)
        {
            UpdateRange(newRange, 1, refCount => refCount + 1);
        }

        public void Add(MatrixPos pos)
        {
            UpdateRange(pos.AsRange(), 1, refCount => refCount + 1);
        }

        /// <summary>
        /// Runs once per resulting range during Remove; a count of 0 triggers the removal callback
        /// before the range is dropped, while a negative count is dropped silently.
        /// </summary>
        public bool KeepPredicate(MatrixRangeWithData<int> r)
        {
            if (r.Data > 0)
            {
                return true;
            }

            if (_onRangeRemoved != null && r.Data == 0)
            {
                _onRangeRemoved.Invoke(r.Range);
            }

            return false;
        }
        
        public void Remove(MatrixRange range)
        {
            UpdateRange(range, 0, refCount => refCount - 1, KeepPredicate);
        }

        public void Remove(MatrixPos pos)
        {
            UpdateRange(pos.AsRange(), 0, refCount => refCount - 1, KeepPredicate);
        }
    }
}
