/*
 * Presents several value arrays side by side as one read-only array, with the sources' columns
 * laid out in order. The constructor fixes the shape once. All sources must have the same row
 * count, the column counts are summed, and the version is the sum of the source versions. Each
 * read uses OuterColumnToInner to map an outer column to one source and a column inside it. The
 * row stays the same, and the call is forwarded to that source. Cell reads return what the
 * source's MakeReference gives for the mapped position, not its GetItem value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayHorizontalConcatView : DerivedArrayBase
    {
        /// <summary>
        /// Sources in concatenation order. This order decides which outer columns each source
        /// covers.
        /// </summary>
        private readonly List<IValueArray> _arrays;
        private readonly int _numRows;
        private readonly int _numCols;
        private readonly MatrixRange _range;
        private readonly ConcatenatedColumnNames _columnNames;
        private readonly long _version;

        public ArrayHorizontalConcatView(IEnumerable<IValueArray> sourceArrays)
        {
            _arrays = sourceArrays.ToList();
            _columnNames = new ConcatenatedColumnNames(_arrays);

            // -1 marks that no source has been seen yet, so the first source sets the row count.
            // With no sources the row count stays -1 and the column count stays 0.
            _numRows = -1;
            _numCols = 0;

            foreach (var array in _arrays)
            {
                _numCols += array.NumCols;
                if (_numRows == -1)
                    _numRows = array.NumRows;
                else if (array.NumRows != _numRows)
                    throw new InvalidOperationException("All arrays must contain same number of rows when concatenating horizontally");

                // Summing the versions means a change in any one source's version changes the
                // view's version.
                _version += array.Version;
            }

            // The range starts at row 1, column 1 and spans the combined width.
            _range = new MatrixRange(1, 1, _numRows, _numCols);
        }

        public override long Version => _version;

        public override bool Verify(MatrixPos pos, bool isZeroSignificant)
        {
            var innerPos = pos;
            // Only the column needs translating. Rows line up across sources because the
            // constructor rejects mismatched row counts.
            var innerCol = OuterColumnToInner(pos.Column, out var array);
            if (innerCol != pos.Column)
                innerPos = MatrixPos.Create(pos.Row, innerCol);

            return array.Verify(innerPos, isZeroSignificant);
        }

        public override Variant GetRowId(int row)
        {
            // Row ids come from whichever source owns outer column 1. That is the first source
            // when it has at least one column.
            var innerPos = new MatrixPos(row, 1);
            var pos2 = innerPos;

            var innerCol = OuterColumnToInner(innerPos.Column, out var array);
            if (innerCol != innerPos.Column)
                pos2 = MatrixPos.Create(innerPos.Row, innerCol);

            return array.GetRowId(pos2.Row);
        }

        public override bool ArrayEquals(IValueArray other)
        {
            // Only another concatenation view can be equal. It needs the same number of sources,
            // pairwise equal in the same order, so the same sources in a different order compare
            // unequal.
            if (!(other is ArrayHorizontalConcatView otherConcat))
                return false;

            if (_arrays.Count != otherConcat._arrays.Count)
                return false;

            for (var i = 0; i < _arrays.Count; i++)
            {
                var item = _arrays[i];
                var otherItem = otherConcat._arrays[i];
                if (!item.ArrayEquals(otherItem))
                    return false;
            }
            return true;
        }

        public override bool UsesArrayRefs
        {
            get
            {
                // True when any source is a cell data array or itself reports using array refs.
                if (_arrays.Any(x => x.IsCellDataArray))
                    return true;
                if (_arrays.Any(x => x.UsesArrayRefs))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Walks the sources, subtracting each one's width until the column fits. Example: with
        /// widths 3 and 2, outer column 4 exceeds 3, becomes 1, and fits the second source as its
        /// column 1. A column past the total width gives a null array and column 0.
        /// </summary>
        private int OuterColumnToInner(int col, out IValueArray array)
        {
            foreach (var innerArray in _arrays)
            {
                if (col <= innerArray.NumCols)
                {
                    array = innerArray;
                    return col;
                }
                col -= innerArray.NumCols;
            }
            array = null;
            return 0;
        }

        public override IEnumerable<Variant> Items => ItemsInRange(Range);
        public override int NumRows => _numRows;
        public override int NumCols => _numCols;
        public override MatrixRange Range => _range;

        public override Variant GetItem(MatrixPos position)
        {
            var col = OuterColumnToInner(position.Column, out var array);
            var newPos = new MatrixPos(position.Row, col);
            // When the mapped position reports Invalid, Empty is returned without consulting any
            // source.
            if (newPos.Invalid)
                return Variant.Empty;

            return array.MakeReference(newPos);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            foreach (var pos in subRange.Cells)
            {
                var col = OuterColumnToInner(pos.Column, out var array);
                var newPos = new MatrixPos(pos.Row, col);
                var item = array.MakeReference(newPos);
                // Null references are dropped, so the sequence can hold fewer items than the range
                // has cells.
                if (item != null)
                    yield return item;
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            foreach (var pos in Range.Cells)
            {
                var col = OuterColumnToInner(pos.Column, out var array);
                var newPos = new MatrixPos(pos.Row, col);
                var item = array.MakeReference(newPos);
                // A missing item follows the caller's policy. It is skipped, reported with a null
                // value, or refused for Create because this view cannot add cells.
                if (item == null)
                {
                    switch (missingItemHandling)
                    {
                        case MissingItemHandling.Skip:
                            continue;
                        case MissingItemHandling.Create:
                            throw new NotImplementedException("Cannot use MissingItemHandling.Create on read-only array view");
                        case MissingItemHandling.NullItem:
                            yield return ItemWithMatrixPos.Create<Variant>(pos, null);
                            continue;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(missingItemHandling));
                    }
                }

                // The reported positions are the outer ones, not the source-relative positions
                // used for the lookup.
                yield return ItemWithMatrixPos.Create(pos, item);
            }
        }

        /// <summary>
        /// Behaves like ItemsWithPosition but walks only the cells of subRange.
        /// </summary>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange,
            MissingItemHandling missingItemHandling)
        {
            foreach (var pos in subRange.Cells)
            {
                var col = OuterColumnToInner(pos.Column, out var array);
                var newPos = new MatrixPos(pos.Row, col);
                var item = array.MakeReference(newPos);
                if (item == null)
                {
                    switch (missingItemHandling)
                    {
                        case MissingItemHandling.Skip:
                            continue;
                        case MissingItemHandling.Create:
                            throw new NotImplementedException("Cannot use MissingItemHandling.Create on read-only array view");
                        case MissingItemHandling.NullItem:
                            yield return ItemWithMatrixPos.Create<Variant>(pos, null);
                            continue;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(missingItemHandling));
                    }
                }

                yield return ItemWithMatrixPos.Create(pos, item);
            }
        }

        public override IList<string> ColumnNames => _columnNames;
        /// <summary>
        /// Adds one to the case-insensitive index of the name to give a 1-based column number.
        /// </summary>
        public override int FindColumn(string name) => _columnNames.IndexOf(name, StringComparison.OrdinalIgnoreCase) + 1;
        /// <summary>
        /// Row associations come from the first source, since every source shares its row count.
        /// </summary>
        public override IRowAssociations RowAssociations => _arrays[0].RowAssociations;
    }
}
