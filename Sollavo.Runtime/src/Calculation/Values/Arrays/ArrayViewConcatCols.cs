/*
 * Builds an array whose columns are taken one by one from other arrays, each entry naming a source
 * array and one column in it. Outer column j reads column ColumnNumber of the j-th entry at the
 * same row, so reads, verification and enumeration go straight to the sources. Row count, row ids
 * and fallback row associations come from the first entry. The version is the sum of all source
 * versions, computed once in the constructor. Column names are read from the sources on first
 * access and kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayViewConcatCols : DerivedArrayBase
    {
        /// <summary>
        /// Index 0 holds outer column 1.
        /// </summary>
        private readonly IList<ArrayOrColumn> _columns;
        private readonly int _numRows;
        private readonly IRowAssociations _rowAssociations;
        private IList<string> _columnNames;
        private readonly long _version;

        public ArrayViewConcatCols(IEnumerable<ArrayOrColumn> columns)
        {
            // A null argument gives an empty list.
            _columns = columns != null ? ArrayRuntimeFunctionHelpers.Flatten(columns) : new List<ArrayOrColumn>();
            
            // The row count comes from the first entry's array only; the other entries are not
            // checked against it.
            _numRows = _columns[0].Array.NumRows;

            // Picks the first source whose row associations have a non-blank ArrayUniqueId in any
            // of rows 1 to _numRows. Every source's Version is added along the way.
            for (int i = 0; i < _columns.Count; i++)
            {
                // Once associations are chosen, later columns only add their version.
                if (_rowAssociations != null) { _version += _columns[i].Array.Version; continue; }

                var ra = _columns[i].Array.RowAssociations;
                // Sources that report no associated rows are not scanned.
                if (ra.NumRows > 0)
                {
                    for (int row = 1; row <= _numRows; row++)
                    {
                        if (!string.IsNullOrWhiteSpace(ra.AssociatedRow(row).ArrayUniqueId))
                        {
                            _rowAssociations = ra;
                            break;
                        }
                    }
                }
                // For example, sources at versions 3 and 4 give 7, and an increase in any single
                // source raises the total.
                _version += _columns[i].Array.Version;
            }

        }

        public override long Version => _version;

        public override bool Verify(MatrixPos pos, bool isZeroSignificant)
        {
            var arrayOrColumn = _columns[pos.Column - 1];
            IValueArray array = arrayOrColumn.Array;
            MatrixPos innerPos = MatrixPos.Create(pos.Row, arrayOrColumn.ColumnNumber);
            return array.Verify(innerPos, isZeroSignificant);
        }

        /// <summary>
        /// Row ids come from the first entry's array, by row number alone.
        /// </summary>
        public override Variant GetRowId(int row)
        {
            var arrayOrColumn = _columns[0];
            IValueArray array = arrayOrColumn.Array;
            var innerPos = MatrixPos.Create(row, arrayOrColumn.ColumnNumber);
            return array.GetRowId(row);
        }
        
        /// <summary>
        /// Only another ArrayViewConcatCols can match; any other array type returns false.
        /// </summary>
        public override bool ArrayEquals(IValueArray other)
        {
            var arrayViewConcat = other as ArrayViewConcatCols;
            if (arrayViewConcat == null) { return false; }
            // Equal only when column counts match and each source array and chosen column number
            // compares equal in order.
            if (_columns.Count != arrayViewConcat._columns.Count) { return false; }

            for (var i = 0; i < _columns.Count; i++)
            {
                IValueArray array = _columns[i].Array;
                IValueArray otherArray = arrayViewConcat._columns[i].Array;
                if(!array.ArrayEquals(otherArray))
                    return false;
                if (_columns[i].ColumnNumber != arrayViewConcat._columns[i].ColumnNumber)
                    return false;
            }
            return true;
        }

        public override bool UsesArrayRefs
        {
            get
            {
                // A cell-data source counts as using array references, as in ArrayView.
                if (_columns.Any(x => x.Array.IsCellDataArray)) return true;
                return _columns.Any(x => x.Array.UsesArrayRefs);
            }
        }

        public override MatrixRange Range { get { return new MatrixRange(1, 1, _numRows, _columns.Count); } }

        public override IEnumerable<Variant> Items { get { return ItemsInRange(Range); } }
        
        public override IList<string> ColumnNames
        {
            // Built once on first access from each source's name at ColumnNumber - 1, then reused.
            get { return _columnNames ?? (_columnNames = _columns.Select(c=> c.Array.ColumnNames[c.ColumnNumber - 1]).ToList()); }
        }

        public override Variant GetItem(MatrixPos position)
        {
            var arrayOrColumn = _columns[position.Column - 1];
            IValueArray array = arrayOrColumn.Array;
            MatrixPos innerPos = MatrixPos.Create(position.Row, arrayOrColumn.ColumnNumber);
            // Uses position.Row unchanged, so source rows line up one to one with outer rows.
            return array.MakeReference(innerPos);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(GetItem);
        }

        /// <summary>
        /// missingItemHandling is not consulted; every cell is yielded with whatever GetItem
        /// returns.
        /// </summary>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return Range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
        }

        public override int NumRows { get { return _numRows; } }
        public override int NumCols { get { return _columns.Count; } }

        public override IRowAssociations RowAssociations
        {
            // Falls back to the first entry's associations when the constructor found no non-blank
            // unique id.
            get { return _rowAssociations ?? _columns[0].Array.RowAssociations; }
        }

        public override int FindColumn(string name)
        {
            // Matches the name ignoring case and adds 1 to turn the zero-based index into a column
            // number.
            return ColumnNames.IndexOf(name, StringComparison.OrdinalIgnoreCase) + 1;
        }
    }
}
