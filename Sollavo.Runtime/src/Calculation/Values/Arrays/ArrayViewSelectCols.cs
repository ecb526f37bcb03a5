/*
 * Shows a chosen list of inner columns, in the given order, over all inner rows. Outer column j
 * maps to inner column _selectedCols[j-1], and rows pass through unchanged. Cells outside the
 * selection read as a not-available error, because suppressErrors is fixed to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayViewSelectCols : ArrayView
    {
        private readonly IList<int> _selectedCols;

        public ArrayViewSelectCols(IValueArray innerArray, IEnumerable<int> selectedCols) : base(innerArray, false)
        {
            // Copied into a new list, so later changes to the caller's sequence do not alter the
            // view. Repeats are kept, so one inner column can appear more than once.
            _selectedCols = new List<int>(selectedCols);
        }

        protected override int MapOuterColumnToInner(int col)
        {
            // No range check; the lazy column-name list only asks for columns 1 to NumCols.
            return _selectedCols[col - 1];
        }

        protected override MatrixPos MapOuterToInner(MatrixPos pos)
        {
            int colIndex = pos.Column - 1;
            // For example, with selection [4, 2], outer column 2 gives inner column 2, and outer
            // column 3 gives InvalidCell.
            if (colIndex >= _selectedCols.Count || colIndex < 0) return MatrixPos.InvalidCell;
            return new MatrixPos(pos.Row, _selectedCols[colIndex]);
        }

        public override int NumRows { get { return InnerArray.NumRows; } }

        public override int NumCols { get { return _selectedCols.Count; } }

        public override IRowAssociations RowAssociations { get { return InnerArray.RowAssociations; } }


        public override bool ArrayEquals(IValueArray other)
        {
            if (ReferenceEquals(this, other)) return true;
            var arrayViewSelectCols = other as ArrayViewSelectCols;
            if (arrayViewSelectCols == null) return false;

            // Both inner arrays must hold the same ContainerUniformId instance, compared by
            // reference, before the column lists and the inner arrays themselves are compared.
            if (!ReferenceEquals(base.InnerArray.ContainerUniformId, arrayViewSelectCols.InnerArray.ContainerUniformId)) return false;
            if (!_selectedCols.SequenceEqual(arrayViewSelectCols._selectedCols)) return false;

            return base.InnerArray.ArrayEquals(arrayViewSelectCols.InnerArray);
        }
    }
}
