/*
 * Reduces each column of an inner array to one value with a caller-supplied function. The results
 * form a one-row array with the inner array's column count. Each result is computed on first
 * request and kept in _results, which every accessor shares. A null result is computed again on
 * each request. Column names and name lookups pass through to the inner array because output
 * column i summarizes inner column i. The class acts as its own row associations and gives its
 * single row a null association.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayOpVertical : DerivedArrayBase, IRowAssociations
    {
        private IValueArray _inner;
        /// <summary>
        /// Receives one column's items and the inner row count, and returns that column's single
        /// value.
        /// </summary>
        private readonly Func<IEnumerable<Variant>, int, Variant> _colToValue;
        private Variant[] _results;
        private readonly long _version;

        public ArrayOpVertical(IValueArray inner, Func<IEnumerable<Variant>, int, Variant> columnToValue)
        {
            _inner = inner;
            _colToValue = columnToValue;
            // One slot per inner column, indexed by column minus one. Null means the column has
            // not been computed yet.
            _results = new Variant[_inner.NumCols];
            _version = inner.Version;
        }

        public override long Version => _version;

        public override bool ArrayEquals(IValueArray other)
        {
            var otherOp = other as ArrayOpVertical;
            // Delegates compare equal only when they refer to the same method on the same target.
            if (otherOp == null) return false;
            // Both the inner arrays and the column functions are compared.
            return Equals(_colToValue, otherOp._colToValue) && _inner.ArrayEquals(otherOp._inner);
        }

        public override bool UsesArrayRefs => false;

        public override IList<string> ColumnNames { get { return _inner.ColumnNames; } }

        public override int FindColumn(string name)
        {
            return _inner.FindColumn(name);
        }

        public override Variant GetRowId(int row)
        {
            return _inner.GetRowId(row);
        }

        /// <summary>
        /// Built on each call: row 1 only, across all result columns.
        /// </summary>
        public override MatrixRange Range => new MatrixRange(1, 1, 1, NumCols);

        public override Variant GetItem(MatrixPos position)
        {
            var variant = _results[position.Column - 1];
            if (variant == null)
            {
                // Passes the function inner column position.Column, as a 1-based range, together
                // with the inner height. The row of position is not used.
                variant = _colToValue(_inner.ItemsInRange(_inner.Range.ColumnAt(position.Column)), _inner.NumRows);
                _results[position.Column - 1] = variant;
            }
            return variant;
        }

        public override IEnumerable<Variant> Items
        {
            get
            {
                // Iterates lazily, so columns are reduced only as the caller enumerates them.
                for (var i = 0; i < NumCols; i++)
                {
                    var variant = _results[i];
                    if (variant == null)
                    {
                        variant = _colToValue(_inner.ItemsInRange(_inner.Range.ColumnAt(i + 1)), _inner.NumRows);
                        _results[i] = variant;
                    }
                    yield return variant;
                }
            }
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            // Only the columns of subRange matter. Its rows are ignored because the view has one
            // row.
            for (var i = subRange.Column1; i <= subRange.Column2; i++)
            {
                var v = _results[i - 1];
                if (v == null)
                {
                    v = _colToValue(_inner.ItemsInRange(_inner.Range.ColumnAt(i)), _inner.NumRows);
                    _results[i - 1] = v;
                }
                yield return v;
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(
            MissingItemHandling missingItemHandling)
        {
            for (var i = 0; i < NumCols; i++)
            {
                var variant = _results[i];
                if (variant == null)
                {
                    variant = _colToValue(_inner.ItemsInRange(_inner.Range.ColumnAt(i + 1)), _inner.NumRows);
                    _results[i] = variant;
                }
                // Slot i is reported at row 1, column i + 1.
                yield return ItemWithMatrixPos.Create(1, i + 1, variant);
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange,
            MissingItemHandling missingItemHandling)
        {
            for (var i = subRange.Column1; i <= subRange.Column2; i++)
            {
                var variant = _results[i - 1];
                if (variant == null)
                {
                    variant = _colToValue(_inner.ItemsInRange(_inner.Range.ColumnAt(i)), _inner.NumRows);
                    _results[i - 1] = variant;
                }
                yield return ItemWithMatrixPos.Create(1, i, variant);
            }
        }
        public override int NumRows => 1;
        public override int NumCols => _results.Length;

        /// <summary>
        /// The single output row summarizes all inner rows, so the view supplies its own
        /// associations instead of the inner array's.
        /// </summary>
        public override IRowAssociations RowAssociations => this;

        int IRowAssociations.NumRows => 1;

        RowAssociation IRowAssociations.AssociatedRow(int rowNum)
        {
            // Returns a null association for whatever row number is asked for.
            return RowAssociation.NullRowAssociation(rowNum);
        }
    }
}
