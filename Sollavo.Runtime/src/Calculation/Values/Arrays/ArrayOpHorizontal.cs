/*
 * Reduces each row of an inner array to one value with a caller-supplied function. The results
 * form a single-column array with the inner array's row count. A row's result is computed the
 * first time any accessor asks for it and is stored in _results, which all accessors share, so
 * later reads reuse it. A null result is not kept and is computed again on the next request. Row
 * ids, verification and row associations pass straight to the inner array. The version is the
 * inner version captured at construction.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayOpHorizontal : DerivedArrayBase
    {
        private IValueArray _inner;
        /// <summary>
        /// Receives one row's items and the inner column count, and returns that row's single
        /// value.
        /// </summary>
        private readonly Func<IEnumerable<Variant>, int, Variant> _rowToValue;
        /// <summary>
        /// One slot per inner row, indexed by row minus one. Null means the row has not been
        /// computed yet.
        /// </summary>
        private Variant[] _results;
        private readonly long _version;
        /// <summary>
        /// Every instance reports this one fixed column name.
        /// </summary>
        public static IList<string> _columnNames = new[] { "Column1" };

        public ArrayOpHorizontal(IValueArray inner, Func<IEnumerable<Variant>, int, Variant> rowToValue)
        {
            _inner = inner;
            _rowToValue = rowToValue;
            _results = new Variant[inner.NumRows];
            _version = inner.Version;
        }

        public override long Version => _version;

        public override bool Verify(MatrixPos pos, bool isZeroSignificant)
        {
            return _inner.Verify(pos, isZeroSignificant);
        }

        public override Variant GetRowId(int row)
        {
            return _inner.GetRowId(row);
        }

        public override bool ArrayEquals(IValueArray other)
        {
            // Delegate Equals holds when both delegates refer to the same method on the same
            // target.
            var otherOp = other as ArrayOpHorizontal;
            if (otherOp == null) return false;
            // Both the reducing functions and the inner arrays are compared.
            return Equals(_rowToValue, otherOp._rowToValue) && _inner.ArrayEquals(otherOp._inner);
        }

        public override bool UsesArrayRefs => false;

        public override IList<string> ColumnNames
        {
            get
            {
                return _columnNames;
            }
        }

        public override int FindColumn(string name)
        {
            // Matches the single fixed name case-insensitively. 0 means no match.
            return name.EqualsIgnoreCase(_columnNames[0]) ? 1 : 0;
        }

        /// <summary>
        /// Built on each call from the row count and always one column wide.
        /// </summary>
        public override MatrixRange Range => new MatrixRange(1, 1, NumRows, 1);

        public override Variant GetItem(MatrixPos position)
        {
            var variant = _results[position.Row - 1];
            if (variant == null)
            {
                // Passes the function the whole inner row at position.Row, as a 1-based range,
                // together with the inner width. The column of position is not used.
                variant = _rowToValue(_inner.ItemsInRange(_inner.Range.RowAt(position.Row)), _inner.NumCols);
                _results[position.Row - 1] = variant;
            }
            return variant;
        }

        public override IEnumerable<Variant> Items
        {
            get
            {
                // Iterates lazily, so rows are computed only as the caller enumerates them.
                for (var i = 0; i < NumRows; i++)
                {
                    var variant = _results[i];
                    if (variant == null)
                    {
                        variant = _rowToValue(_inner.ItemsInRange(_inner.Range.RowAt(i + 1)), _inner.NumCols);
                        _results[i] = variant;
                    }
                    yield return variant;
                }
            }
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            // Only the rows of subRange are used. Its columns are ignored because the view has one
            // column.
            for (var i = subRange.Row1; i <= subRange.Row2; i++)
            {
                var v = _results[i - 1];
                if (v == null)
                {
                    v = _rowToValue(_inner.ItemsInRange(_inner.Range.RowAt(i)), _inner.NumCols);
                    _results[i - 1] = v;
                }
                yield return v;
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(
            MissingItemHandling missingItemHandling)
        {
            for (var i = 0; i < NumRows; i++)
            {
                var variant = _results[i];
                if (variant == null)
                {
                    variant = _rowToValue(_inner.ItemsInRange(_inner.Range.RowAt(i + 1)), _inner.NumCols);
                    _results[i] = variant;
                }
                // Positions are 1-based, so slot i is reported at row i + 1, column 1.
                yield return ItemWithMatrixPos.Create(i + 1, 1, variant);
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange,
            MissingItemHandling missingItemHandling)
        {
            for (var i = subRange.Row1; i <= subRange.Row2; i++)
            {
                var variant = _results[i - 1];
                if (variant == null)
                {
                    variant = _rowToValue(_inner.ItemsInRange(_inner.Range.RowAt(i)), _inner.NumCols);
                    _results[i - 1] = variant;
                }
                yield return ItemWithMatrixPos.Create(i, 1, variant);
            }
        }
        /// <summary>
        /// The row count comes from the cache size, which the inner row count fixed at
        /// construction.
        /// </summary>
        public override int NumRows => _results.Length;
        public override int NumCols => 1;

        public override IRowAssociations RowAssociations => _inner.RowAssociations;
    }
}
