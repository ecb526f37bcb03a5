/*
 * Presents a single list as a matrix that is either one row or one column, using 1-based
 * positions, so matrix code can read and write the list's elements directly. The flag given to the
 * constructor chooses which coordinate indexes the list: the row in column mode, or the column in
 * row mode. The other dimension is always 1. Writes go straight into the list, so it must already
 * hold an element at every index that is written.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    ///     Note that setting a value for a cell must be within the length of the underlying list which must have been
    ///     pre-sized.
    /// </summary>
    public class ListAs1DMatrixAdapter<TItem> : IMatrixWithSetItem<TItem>
    {
        private readonly IList<TItem> _items;
        /// <summary>
        /// True maps MatrixPos.Row to the list index and reports one column. False maps
        /// MatrixPos.Column to the list index and reports one row.
        /// </summary>
        private readonly bool _isColumn;

        public ListAs1DMatrixAdapter (IList<TItem> items, bool isColumn) {
            _items = items;
            _isColumn = isColumn;
        }

        public IEnumerable<TItem> Items => _items;

        public int NumRows => _isColumn ? _items.Count : 1;

        public int NumCols => _isColumn ? 1 : _items.Count;

        public MatrixRange Range => new MatrixRange (1, 1, NumRows, NumCols);

        /// <summary>
        /// Converts the 1-based coordinate to a 0-based index and ignores the other coordinate. For
        /// example, in column mode position (3, 1) reads _items[2].
        /// </summary>
        public TItem GetItem (MatrixPos position) => _isColumn ? _items[position.Row - 1] : _items[position.Column - 1];

        public TItem GetOrCreateItem (MatrixPos pos, out bool created) { throw new NotSupportedException (); }

        public void SetItem (MatrixPos position, TItem item) {
            if (_isColumn) {
                _items[position.Row - 1] = item;
            }
            else {
                _items[position.Column - 1] = item;
            }
        }

        public IEnumerable<TItem> ItemsInRange (MatrixRange subRange) {
            // Range starts at (1, 1) and spans the list's length, so any sub-range that passes
            // this check keeps every index inside the list.
            if (!Range.Contains (subRange)) {
                throw new ArgumentOutOfRangeException (nameof (subRange));
            }

            if (_isColumn) {
                for (var r = subRange.Row1; r <= subRange.Row2; r++) {
                    yield return _items[r - 1];
                }
            }
            else {
                for (var c = subRange.Column1; c <= subRange.Column2; c++) {
                    yield return _items[c - 1];
                }
            }
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition (MissingItemHandling missingItemHandling) {
            if (_isColumn) {
                // Range.Cells supplies every position, and only the coordinate along the list is
                // used to index it.
                foreach (var pos in Range.Cells) {
                    yield return ItemWithMatrixPos.Create (pos, _items[pos.Row - 1]);
                }
            }
            else {
                foreach (var pos in Range.Cells) {
                    yield return ItemWithMatrixPos.Create (pos, _items[pos.Column - 1]);
                }
            }
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition (MatrixRange subRange,
            MissingItemHandling missingItemHandling) {
            if (!Range.Contains (subRange)) {
                throw new ArgumentOutOfRangeException (nameof (subRange));
            }

            if (_isColumn) {
                foreach (var pos in subRange.Cells) {
                    yield return ItemWithMatrixPos.Create (pos, _items[pos.Row - 1]);
                }
            }
            else {
                foreach (var pos in subRange.Cells) {
                    yield return ItemWithMatrixPos.Create (pos, _items[pos.Column - 1]);
                }
            }
        }

        /// <summary>
        /// Sets every element to its default value but keeps the list's length, so later SetItem
        /// calls still land inside the list.
        /// </summary>
        public void Clear () {
            for (var i = 0; i < _items.Count; i++) {
                _items[i] = default;
            }
        }

        public void ClearRange (MatrixRange range) {
            // Writes default through SetItem at each position, so the same 1-based mapping to list
            // indexes applies here.
            foreach (var pos in range.Cells) {
                SetItem (pos, default);
            }
        }
    }
}
