/*
 * Builds the enumeration and range-clearing parts of IMatrix on top of a few abstract cell
 * operations. A subclass only has to supply the range, lookup, creation and single-cell clearing.
 * Items, ItemsInRange and ItemsWithPosition all funnel into ItemsInRangeWithPosition, which probes
 * each cell of the range in turn. Subclasses with sparse storage can override that method. The row
 * and column counts come from Range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix
{
    public abstract class MatrixAdapterBase<T> : IMatrix<T> where T : class
    {
        public abstract MatrixRange Range { get; }
        public abstract T GetItem(MatrixPos position);

        public abstract T GetOrCreateItem(MatrixPos position, out bool created);


        protected abstract void ClearItem(MatrixPos position);


        public abstract void Clear();

        public IEnumerable<T> Items
        {
            get { return ItemsInRange(Range); }
        }

        public virtual IEnumerable<T> ItemsInRange(MatrixRange subRange)
        {
            return ItemsInRangeWithPosition(subRange, MissingItemHandling.Skip).Select(i => i.Item);
        }

        public virtual IEnumerable<IItemWithMatrixPos<T>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return ItemsInRangeWithPosition(Range, missingItemHandling);
        }

        /// <summary>
        /// Walks subRange.Cells lazily. With Create, it calls GetOrCreateItem, so enumerating fills
        /// the matrix as a side effect, and each entry reports whether its item is new. With
        /// ReturnNull, empty cells come back as null; with Skip, they are left out. Any other
        /// policy value throws only when an empty cell is reached, not at the start.
        /// </summary>
        public virtual IEnumerable<IItemWithMatrixPos<T>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            foreach (var currPos in subRange.Cells)
            {
                if (missingItemHandling == MissingItemHandling.Create)
                {
                    bool created;
                    var item = GetOrCreateItem(currPos, out created);
                    yield return ItemWithMatrixPos.Create(currPos, item, created);
                }
                else
                {
                    var item = GetItem(currPos);

                    // Non-null items are yielded under every non-Create policy; the policy matters
                    // only for empty cells.
                    if (item != null || missingItemHandling == MissingItemHandling.ReturnNull)
                    {
                        yield return ItemWithMatrixPos.Create(currPos, item);
                    }
                    else if (missingItemHandling != MissingItemHandling.Skip)
                        throw new ArgumentOutOfRangeException("missingItemHandling");
                }
            }
        }

        public int NumRows
        {
            get { return Range.NumRows; }
        }

        public int NumCols
        {
            get { return Range.NumCols; }
        }

        public virtual void ClearRange(MatrixRange range)
        {
            // Clears cell by cell through ClearItem, so the cost grows with the area of the range
            // even where nothing is stored.
            foreach (var item in range.Cells)
                ClearItem(item);
        }
    }
}
