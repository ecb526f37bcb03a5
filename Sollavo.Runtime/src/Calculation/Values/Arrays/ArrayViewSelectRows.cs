/*
 * Shows a chosen list of inner rows, in the given order, with all inner columns. Outer row i maps
 * to inner row _selectedRows[i-1], and columns pass through unchanged. Row associations come from
 * a MappedRowAssociations built from the inner array, the same row mapping, and the selected row
 * count.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayViewSelectRows : ArrayView
    {
        private readonly IList<int> _selectedRows;
        private readonly IRowAssociations _rowAssociations;

        public ArrayViewSelectRows(IValueArray innerArray, IEnumerable<int> selectedRows, bool suppressErrors = false) : base(innerArray, suppressErrors)
        {
            // Copied, so the view does not follow later changes to the caller's sequence; repeated
            // rows are kept.
            _selectedRows = new List<int>(selectedRows);
            // The lambda reads _selectedRows, which is assigned on the line above.
            _rowAssociations = new MappedRowAssociations(innerArray, r => GetRowByIndex(r), _selectedRows.Count);
        }

        /// <summary>
        /// Turns a 1-based outer row into an inner row, or 0 when it is outside the selection. For
        /// example, selection [5, 2] gives 1→5, 2→2 and 3→0.
        /// </summary>
        private int GetRowByIndex(int row)
        {
            int index = row - 1;
            if (index < 0 || index > _selectedRows.Count - 1)
            {
                return 0;
            }
            else
            {
                return _selectedRows[index];
            }
        }

        protected override MatrixPos MapOuterToInner(MatrixPos pos)
        {
            int rowIndex = pos.Row - 1;
            // Rows outside the selection become InvalidCell, which the base GetItem then reports
            // as out of bounds.
            if (rowIndex >= _selectedRows.Count || rowIndex < 0) { return MatrixPos.InvalidCell; }
            return new MatrixPos(_selectedRows[rowIndex], pos.Column);
        }

        public override int NumRows
        {
            get { return _selectedRows.Count; }
        }

        public override int NumCols
        {
            get { return InnerArray.NumCols; }
        }

        protected override int MapOuterColumnToInner(int col)
        {
            return col;
        }

        public override IRowAssociations RowAssociations
        {
            get { return _rowAssociations; }
        }
    }
}
