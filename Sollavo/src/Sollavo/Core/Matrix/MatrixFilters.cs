/*
 * Wraps an existing matrix so that callers see only a rectangular part of it, with reads, item
 * creation and clearing passed to the inner matrix. The first wrapper keeps the inner matrix's
 * coordinates. The second renumbers the part so its upper-left cell is (1,1), mapping each
 * position onto the inner matrix and mapping returned positions back. Both fix the part once, when
 * they are constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Core.Matrix {
    public class MatrixSubRange<TItem> : IMatrix<TItem>, IHasRange, IHasRowsAndColumns {
        private readonly IMatrix<TItem> _inner;
        private readonly MatrixRange _subRange;

        /// <summary>
        /// With allowTruncation the requested range is cut down to its overlap with the inner
        /// range; otherwise a range not wholly inside the inner range throws. The inner range is
        /// read only here, so the stored part does not follow later changes to the inner matrix's
        /// extents.
        /// </summary>
        public MatrixSubRange(IMatrix<TItem> inner, MatrixRange subRange, bool allowTruncation) {
            _inner = inner;
            var innerRange = inner.RangePos();
            if (allowTruncation) {
                _subRange = innerRange.Intersection(subRange);
            }
            else if (innerRange.Contains(subRange)) {
                _subRange = subRange;
            }
            else {
                throw new InvalidOperationException("Sub-range must not extend beyond extents of original range");
            }
        }

        public int NumRows => _subRange.NumRows;

        public int NumCols => _subRange.NumCols;

        public MatrixRange Range => _subRange;

        /// <summary>
        /// Positions use the inner matrix's coordinates and reach it unchanged.
        /// </summary>
        public TItem GetItem(MatrixPos pos) {
            return _inner.GetItem(pos);
        }

        public TItem GetOrCreateItem(MatrixPos position, out bool created) {
            return _inner.GetOrCreateItem(position, out created);
        }

        /// <summary>
        /// Only the members without a range argument limit themselves to the stored sub-range; the
        /// overloads taking a range forward the caller's range as given.
        /// </summary>
        public IEnumerable<TItem> Items => _inner.ItemsInRange(_subRange);

        public IEnumerable<TItem> ItemsInRange(MatrixRange range) {
            return _inner.ItemsInRange(range);
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling) {
            return _inner.ItemsInRangeWithPosition(_subRange, missingItemHandling);
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange range, MissingItemHandling missingItemHandling) {
            return _inner.ItemsInRangeWithPosition(range, missingItemHandling);
        }

        public void Clear() {
            _inner.ClearRange(_subRange);
        }

        public void ClearRange(MatrixRange range) {
            _inner.ClearRange(range);
        }
    }

    public class MatrixSubRangeNormalized<TItem> : IMatrix<TItem>, IHasRange, IHasRowsAndColumns {
        private readonly IMatrix<TItem> _inner;
        private readonly MatrixRange _subRange;

        public MatrixSubRangeNormalized(IMatrix<TItem> inner, MatrixRange subRange, bool allowTruncation) {
            _inner = inner;
            var innerRange = inner.RangePos();
            if (allowTruncation) {
                _subRange = innerRange.Intersection(subRange);
            }
            else if (innerRange.Contains(subRange)) {
                _subRange = subRange;
            }
            else {
                throw new InvalidOperationException("Sub-range must not extend beyond extents of original range");
            }
        }

        #region IMatrix<TItem>

        public int NumRows => _subRange.NumRows;

        public int NumCols => _subRange.NumCols;

        /// <summary>
        /// Reports the sub-range's size moved so its upper-left cell is (1,1), the origin of this
        /// view's coordinates.
        /// </summary>
        public MatrixRange Range => _subRange.TranslateUpperLeftTo(new MatrixPos(1, 1));

        public TItem GetItem(MatrixPos position) {
            // A view position is mapped onto the inner matrix by MapOriginTo, with the sub-range's
            // upper-left cell as origin.
            return _inner.GetItem(position.MapOriginTo(_subRange.Cell1));
        }

        public TItem GetOrCreateItem(MatrixPos position, out bool created) {
            return _inner.GetOrCreateItem(position.MapOriginTo(_subRange.Cell1), out created);
        }

        /// <summary>
        /// Items carry no position, so the sub-range is passed in inner coordinates without
        /// mapping.
        /// </summary>
        public IEnumerable<TItem> Items => _inner.ItemsInRange(_subRange);

        public IEnumerable<TItem> ItemsInRange(MatrixRange range) {
            return _inner.ItemsInRange(range.MapOriginTo(_subRange.Cell1));
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling) {
            // Positions come back in inner coordinates and are mapped relative to the sub-range's
            // upper-left cell so that callers see view coordinates.
            return _inner.ItemsInRangeWithPosition(_subRange, missingItemHandling).Select(s => s.MapRelativeTo(_subRange.Cell1));
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange range, MissingItemHandling missingItemHandling) {
            return _inner.ItemsInRangeWithPosition(range.MapOriginTo(_subRange.Cell1), missingItemHandling).Select(s => s.MapRelativeTo(_subRange.Cell1));
        }

        public void Clear() {
            _inner.ClearRange(_subRange);
        }

        public void ClearRange(MatrixRange range) {
            // The caller's range is in view coordinates and is mapped onto the inner matrix before
            // clearing.
            _inner.ClearRange(range.MapOriginTo(_subRange.Cell1));
        }

        #endregion
    }
}
