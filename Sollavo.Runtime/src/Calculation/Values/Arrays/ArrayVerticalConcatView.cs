using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// Stacks source arrays top to bottom into one array starting at row 1, column 1. Outer row n
    /// maps to the first source whose cumulative row count reaches n.
    /// </summary>
    public class ArrayVerticalConcatView : DerivedArrayBase
    {
        private readonly List<IValueArray> _arrays;
        private readonly int _numCols;
        private readonly int _numRows;
        private readonly MatrixRange _range;
        private readonly IRowAssociations _rowAssociations;
        private readonly long _version;

        /// <summary>
        /// The sources are copied into a list once. Row counts, version and range are fixed at
        /// construction even if a source changes later.
        /// </summary>
        public ArrayVerticalConcatView(IEnumerable<IValueArray> sourceArrays)
        {
            _arrays = sourceArrays.ToList();
            _numRows = 0;
            // -1 marks that no width is taken yet. The first array sets the width, and any other
            // width throws. With no arrays the width stays -1.
            _numCols = -1;
            foreach (var x in _arrays)
            {
                _numRows += x.NumRows;
                if (_numCols == -1) _numCols = x.NumCols;
                if (x.NumCols != _numCols) throw new InvalidOperationException("All arrays must contain same number of columns when concatenating vertically");
                // The version is a snapshot sum of the source versions at construction, not a live
                // value.
                _version += x.Version;
            }


            // The row associations map each outer row to the inner row and source array through
            // the delegates below.
            _rowAssociations = new MappedRowAssociations(OuterRowToInner, OuterRowToInnerArray, NumRows);

            // For example, sources of 2×3 and 4×3 give the range (1,1)–(6,3).
            _range = new MatrixRange(1, 1, _numRows, _numCols);
        }

        public override long Version => _version;

        public override bool Verify(MatrixPos pos, bool isZeroSignificant)
        {
            // Rows past the end give a null array here, so this relies on the position being
            // within range.
            var row = OuterRowToInner(pos.Row, out var array1);
            var newpos = pos;
            if (row != pos.Row)
            {
                newpos = MatrixPos.Create(row, pos.Column);
            }

            return array1.Verify(newpos, isZeroSignificant);
        }

        public override Variant GetRowId(int row)
        {
            var row1 = OuterRowToInner(row, out var array1);
            return array1.GetRowId(row1);
        }

        public override bool ArrayEquals(IValueArray other)
        {
            if (!(other is ArrayVerticalConcatView o)) return false;
            if (_arrays.Count != o._arrays.Count) return false;
            for (var i = 0; i < _arrays.Count; i++)
            {
                var v1 = _arrays[i];
                var v2 = o._arrays[i];
                if (!v1.ArrayEquals(v2)) return false;
            }
            return true;
        }

        /// <summary>
        /// Cell data arrays count as array references here too.
        /// </summary>
        public override bool UsesArrayRefs => _arrays.Any(x=>x.IsCellDataArray) || _arrays.Any(x=>x.UsesArrayRefs);

        /// <summary>
        /// Obtains an enumeration of the cells available in this array (former arrays like this one would return only cells that existed in the source tables.
        /// </summary>
        public override IEnumerable<Variant> Items
        {
            get
            {
                // Enumerates every cell of the full range as references, dropping nulls.
                return ItemsInRange(Range);
            }
        }

        /// <summary>
        /// Returns the number of rows in the matrix
        /// </summary>
        public override int NumRows => _numRows;

        /// <summary>
        /// Returns the number of columns in the matrix
        /// </summary>
        public override int NumCols => _numCols;

        /// <summary>
        /// Returns the bounds of the matrix, as a MatrixRange object
        /// </summary>
        public override MatrixRange Range => _range;

        /// <summary>
        /// Walks the sources, subtracting each height until the row fits. With heights 2 and 4,
        /// outer row 5 gives inner row 3 of the second source. A row past the total returns 0 with
        /// a null array.
        /// </summary>
        private int OuterRowToInner(int row, out IValueArray array)
        {
            foreach (var x in _arrays)
            {
                if (row <= x.NumRows)
                {
                    array = x;
                    return row;
                }
                row -= x.NumRows;
            }
            array = null;
            return 0;
        }

        private int OuterRowToInner(int row)
        {
            return OuterRowToInner(row, out var _);
        }


        private IValueArray OuterRowToInnerArray(int row)
        {
            OuterRowToInner(row, out var array);
            return array;
        }

        /// <summary>
        /// Gets the item at the given position
        /// </summary>
        /// <param name="position">The position to get the item at</param>
        /// <returns></returns>
        public override Variant GetItem(MatrixPos position)
        {
            var r = OuterRowToInner(position.Row, out var array);
            var pos = new MatrixPos(r, position.Column);
            // Row 0 from an out-of-range lookup is expected to make the position invalid, and the
            // item comes back empty before the null array is touched.
            if (pos.Invalid) return Variant.Empty;
            // Returns a reference into the source cell, not the resolved value.
            return array.MakeReference(pos);
        }

        /// <summary>
        /// Gets all the items in a given range
        /// </summary>
        /// <param name="subRange">The range to return items in</param>
        /// <returns></returns>
        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            foreach (var x in subRange.Cells)
            {
                var innerRow = OuterRowToInner(x.Row, out var array);
                var p = new MatrixPos(innerRow, x.Column);
                var item = array.MakeReference(p);
                // A null reference means a missing cell, and it is left out, so the count can be
                // less than the cells in subRange.
                if (item != null) yield return item;
            }
        }

        /// <summary>
        /// Gets an enumeration of all the items that are both present in source arrays, or an enumeration of all items, depending on the missingItemHandling parameter
        /// </summary>
        /// <param name="missingItemHandling">Determines the behaviour of non-existant missing slots in the array</param>
        /// <returns></returns>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            foreach (var x in Range.Cells)
            {
                var r = OuterRowToInner(x.Row, out var array);
                var p = new MatrixPos(r, x.Column);
                var item = array.MakeReference(p);
                if (item == null)
                {
                    switch (missingItemHandling)
                    {
                        case MissingItemHandling.Skip: continue;
                        // A view cannot create cells in its sources.
                        case MissingItemHandling.Create: throw new NotImplementedException("Cannot use MissingItemHandling.Create on read-only array view");
                        // The outer position is reported, not the inner one.
                        case MissingItemHandling.ReturnNull: yield return ItemWithMatrixPos.Create<Variant>(x, null);
                            break;
                        default: throw new ArgumentOutOfRangeException(nameof(missingItemHandling));
                    }
                }
                else
                {
                    yield return ItemWithMatrixPos.Create(x, item);
                }
            }
        }

        /// <summary>
        /// Gets an enumeration of all the items in the given range that are both present in source arrays, or an enumeration of all items, depending on the missingItemHandling parameter.
        /// </summary>
        /// <param name="subRange">The range to return items in</param>
        /// <param name="missingItemHandling">Determines the behaviour of non-existant missing slots in the array</param>
        /// <returns></returns>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            foreach (var x in subRange.Cells)
            {
                var r = OuterRowToInner(x.Row, out var array);
                var p = new MatrixPos(r, x.Column);
                var item = array.MakeReference(p);
                if (item == null)
                {
                    switch (missingItemHandling)
                    {
                        case MissingItemHandling.Skip: continue;
                        case MissingItemHandling.Create: throw new NotImplementedException("Cannot use MissingItemHandling.Create on read-only array view");
                        case MissingItemHandling.ReturnNull: yield return ItemWithMatrixPos.Create<Variant>(x, null);
                            break;
                        default: throw new ArgumentOutOfRangeException(nameof(missingItemHandling));
                    }
                }
                else
                {
                    yield return ItemWithMatrixPos.Create(x, item);
                }
            }
        }

        /// <summary>
        /// Returns a list of column names for this view, based on the column names from the first of the source arrays
        /// </summary>
        public override IList<string> ColumnNames => _arrays[0].ColumnNames;

        public override IRowAssociations RowAssociations => _rowAssociations;

        public override int FindColumn(string name)
        {
            // With no sources, 0 is returned instead of indexing an empty list.
            if (_arrays.Count == 0) return 0;
            return _arrays[0].FindColumn(name);
        }
    }
}
