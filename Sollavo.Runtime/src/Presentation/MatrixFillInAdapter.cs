using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation
{
    /// <summary>
    /// A view of a matrix in which every position of its range has an item: where the inner matrix
    /// has none, the fill-in function makes one. Fill-in items are not added to the inner matrix.
    /// </summary>
    public class MatrixFillInAdapter<TItem> : IMatrix<TItem>
        where TItem : class
    {
        private readonly IMatrix<TItem> _inner;
        private readonly Func<MatrixPos, TItem> _fillIn;

        public MatrixFillInAdapter(IMatrix<TItem> inner, Func<MatrixPos, TItem> fillIn)
        {
            _inner = inner;
            _fillIn = fillIn;
        }

        public MatrixRange Range => _inner.Range;

        public int NumRows => _inner.NumRows;

        public int NumCols => _inner.NumCols;

        public TItem GetItem(MatrixPos position)
        {
            return _inner.GetItem(position) ?? _fillIn(position);
        }

        /// <summary>
        /// Creating an item is the inner matrix's work, so the created item is a real one.
        /// </summary>
        public TItem GetOrCreateItem(MatrixPos position, out bool created)
        {
            return _inner.GetOrCreateItem(position, out created);
        }

        public IEnumerable<TItem> Items => Range.Cells.Select(GetItem);

        public IEnumerable<TItem> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(GetItem);
        }

        /// <summary>
        /// Every position has an item here, so the missing item handling changes nothing.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return Range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
        }

        public void Clear()
        {
            _inner.Clear();
        }

        public void ClearRange(MatrixRange range)
        {
            _inner.ClearRange(range);
        }
    }
}
