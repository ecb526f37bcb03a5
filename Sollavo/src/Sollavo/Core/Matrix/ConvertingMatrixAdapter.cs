/*
 * Presents a matrix of one item type as a matrix of another type. Each inner item is passed,
 * together with its position, through a conversion delegate on the way out. Shape, range and
 * clearing go straight to the inner matrix. No conversion runs in the other direction, so items
 * cannot be written back through this view. In the enumeration methods the delegate runs lazily,
 * once for each item every time a sequence is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix
{
    public class ConvertingMatrixAdapter<TSource, TResult> : IMatrix<TResult>
    {
        private readonly IMatrix<TSource> _inner;
        private readonly Func<MatrixPos, TSource, TResult> _innerToOuter;

        public ConvertingMatrixAdapter(IMatrix<TSource> inner, Func<MatrixPos, TSource, TResult> innerToOuter)
        {
            _inner = inner;
            _innerToOuter = innerToOuter;
        }

        public MatrixRange Range
        {
            get { return _inner.Range; }
        }

        public TResult GetItem(MatrixPos position)
        {
            // The converter gets whatever the inner matrix returns, including its value for an
            // empty cell, so it has to cope with that value.
            return _innerToOuter(position, _inner.GetItem(position));
        }

        public TResult GetOrCreateItem(MatrixPos position, out bool created)
        {
            // The inner call assigns created before the converter runs, so the flag describes the
            // inner cell.
            return _innerToOuter(position, _inner.GetOrCreateItem(position, out created));
        }

        public IEnumerable<TResult> Items
        {
            get { return ItemsInRange(Range); }
        }

        public IEnumerable<TResult> ItemsInRange(MatrixRange subRange)
        {
            // Uses the positional enumeration so the converter receives each cell's position, with
            // Skip so that empty cells of the sub-range are left out.
            return _inner.ItemsInRangeWithPosition(subRange, MissingItemHandling.Skip).Select(i => _innerToOuter(i.Position, i.Item));
        }

        public IEnumerable<IItemWithMatrixPos<TResult>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return _inner.ItemsWithPosition(missingItemHandling).Select(i => ItemWithMatrixPos.Create(i.Position, _innerToOuter(i.Position, i.Item)));
        }

        public IEnumerable<IItemWithMatrixPos<TResult>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return _inner.ItemsInRangeWithPosition(subRange, missingItemHandling).Select(i => ItemWithMatrixPos.Create(i.Position, _innerToOuter(i.Position, i.Item)));
        }

        public void Clear()
        {
            _inner.Clear();
        }

        public void ClearRange(MatrixRange range)
        {
            _inner.ClearRange(range);
        }

        public int NumRows
        {
            get { return _inner.NumRows; }
        }

        public int NumCols
        {
            get { return _inner.NumCols; }
        }
    }
}
