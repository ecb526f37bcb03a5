/*
 * Presents an inner matrix with rows and columns swapped, without copying any items. Each read and
 * clear maps view positions to inner ones through Swap, or ranges through Transpose, and then
 * hands the work to the inner matrix. Positions coming back from the inner matrix are swapped
 * again, so callers only see view coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// A live view of a matrix with rows and columns swapped: position (r, c) of the view is (c, r)
    /// of the inner matrix.
    /// </summary>
    public class MatrixTransposed<TItem> : IMatrix<TItem>
    {
        /// <summary>
        /// The view reads this matrix live, so changes to it show in the view at once.
        /// </summary>
        private readonly IMatrix<TItem> _inner;

        public MatrixTransposed(IMatrix<TItem> inner)
        {
            _inner = inner;
        }

        /// <summary>
        /// Swapping twice gives the position back, so the same helper converts view to inner and
        /// inner to view.
        /// </summary>
        private static MatrixPos Swap(MatrixPos pos)
        {
            return MatrixPos.Create(pos.Column, pos.Row);
        }

        public MatrixRange Range => _inner.Range.Transpose();

        public int NumRows => _inner.NumCols;

        public int NumCols => _inner.NumRows;

        public TItem GetItem(MatrixPos position)
        {
            return _inner.GetItem(Swap(position));
        }

        public TItem GetOrCreateItem(MatrixPos position, out bool created)
        {
            return _inner.GetOrCreateItem(Swap(position), out created);
        }

        public IEnumerable<TItem> Items => Range.Cells.Select(GetItem);

        public IEnumerable<TItem> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(GetItem);
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // Items come in the inner matrix's order, each with its position swapped; for example,
            // inner (2, 5) is reported as (5, 2).
            return _inner.ItemsWithPosition(missingItemHandling).Select(i => ItemWithMatrixPos.Create(Swap(i.Position), i.Item, i.Created));
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return _inner.ItemsInRangeWithPosition(subRange.Transpose(), missingItemHandling).Select(i => ItemWithMatrixPos.Create(Swap(i.Position), i.Item, i.Created));
        }

        public void Clear()
        {
            _inner.Clear();
        }

        public void ClearRange(MatrixRange range)
        {
            // The range is transposed before clearing, so clearing view cell (1, 3) clears inner
            // cell (3, 1).
            _inner.ClearRange(range.Transpose());
        }
    }
}
