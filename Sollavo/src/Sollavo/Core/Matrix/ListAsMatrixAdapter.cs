/*
 * Views a flat list as a row-major matrix with the size given to the constructor and 1-based
 * positions. Position (r, c) maps to list index (r - 1) * numCols + (c - 1), and every read and
 * write uses this formula. The list must therefore be pre-sized to at least numRows * numCols
 * elements.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    ///     Note that setting a value for a cell must be within the length of the underlying list which must have been
    ///     pre-sized.
    /// </summary>
    public class ListAsMatrixAdapter<TItem> : IMatrixWithSetItem<TItem>
    {
        private readonly int _numRows;
        private readonly int _numCols;
        private readonly IList<TItem> _items;

        public ListAsMatrixAdapter (int numRows, int numCols, IList<TItem> items) {
            _numRows = numRows;
            _numCols = numCols;
            _items = items;
        }

        public int NumRows => _numRows;

        public int NumCols => _numCols;

        public MatrixRange Range => new MatrixRange (1, 1, _numRows, _numCols);

        public TItem GetItem (MatrixPos position) {
            // Example with 3 columns: position (2, 3) gives (1 * 3) + 2, which is index 5.
            return _items[((position.Row - 1) * _numCols) + (position.Column - 1)];
        }

        public TItem GetOrCreateItem (MatrixPos pos, out bool created) { throw new NotSupportedException (); }

        public IEnumerable<TItem> Items => _items;

        public void SetItem (MatrixPos position, TItem item) {
            _items[((position.Row - 1) * _numCols) + (position.Column - 1)] = item;
        }

        public IEnumerable<TItem> ItemsInRange (MatrixRange subRange) {
            if (!Range.Contains (subRange)) {
                throw new ArgumentOutOfRangeException (nameof (subRange));
            }

            // Walks the sub-range row by row without recomputing each index: it starts at the
            // top-left cell's index, reads w consecutive elements, then jumps over the columns
            // outside the sub-range. With 4 columns and sub-range (2,2)-(3,3), idx starts at 5 and
            // reads 5 and 6. The skip of 2 then moves it to 9, and it reads 9 and 10.
            var idx = ((subRange.Row1 - 1) * _numCols) + (subRange.Column1 - 1);
            var w = subRange.NumCols;
            var h = subRange.NumRows;
            var skip = Range.NumCols - w;
            for (var r = 0; r < h; r++) {
                for (var c = 0; c < w; c++) {
                    yield return _items[idx++];
                }
                idx += skip;
            }
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition (MissingItemHandling missingItemHandling) {
            // A running index is paired with the positions from Range.Cells. This pairing matches
            // the index formula only if Cells visits positions row by row.
            var idx = 0;
            foreach (var pos in Range.Cells) {
                yield return ItemWithMatrixPos.Create (pos, _items[idx++]);
            }
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition (MatrixRange subRange,
            MissingItemHandling missingItemHandling) {
            if (!Range.Contains (subRange)) {
                throw new ArgumentOutOfRangeException (nameof (subRange));
            }

            foreach (var pos in subRange.Cells) {
                // Unlike ItemsInRange, each position's index is computed from the formula, so no
                // assumption about visiting order is needed.
                yield return ItemWithMatrixPos.Create (pos, _items[((pos.Row - 1) * _numCols) + (pos.Column - 1)]);
            }
        }

        public void Clear () {
            // Writes default into every element of the list, which keeps its length.
            for (var i = 0; i < _items.Count; i++) {
                _items[i] = default;
            }
        }

        public void ClearRange (MatrixRange range) {
            foreach (var pos in range.Cells) {
                SetItem (pos, default);
            }
        }
    }
}
