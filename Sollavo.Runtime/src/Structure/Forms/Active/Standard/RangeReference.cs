/*
 * Resolves a rectangular area on a sheet, together with the absolute flag of each corner, to the
 * sheet's current cell values. The Position field holds both the range and the flags, and Range
 * and the four flag properties all read from it.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    public class RangeReference : IMatrixRangeReference
    {
        public SheetRef Sheet { get; private set; }

        public CellRangeWithAbsoluteInformation Position;
        
        public RangeReference(SheetRef sheet) {
            Sheet = sheet;
        }

        /// <summary>
        /// The id is built as a child of the sheet's id on the MatrixRange axis and is keyed by
        /// Range alone, so the absolute flags take no part in it.
        /// </summary>
        public IUniformId ReferenceUniformId => Sheet.UniformId.CreateChildId(FormsetUniformIdAxis.MatrixRange, Range);

        public ReferenceType ReferenceType => ReferenceType.MatrixRange;
        public MatrixRange Range => Position.Position;

        public bool Row1IsAbsolute => Position.Cell1.RowIsAbsolute;

        public bool Column1IsAbsolute => Position.Cell1.ColumnIsAbsolute;

        public bool Row2IsAbsolute => Position.Cell2.RowIsAbsolute;

        public bool Column2IsAbsolute => Position.Cell2.ColumnIsAbsolute;

        public IMatrix<Variant> Matrix {
            get {
                // Returns null, not an empty matrix, while the sheet reference has no loaded sheet
                // object.
                if (!Sheet.HasObject) {
                    return null;
                }
                return Sheet.Object.ResolvedCellValues.SubRange(Position, false);
            }
        }

        public override string ToString() {
            // The range is printed together with its four absolute flags.
            return "RangeReference: Sheet = " + Sheet.Id + " Range = " +
                   Range.ToString(Row1IsAbsolute, Column1IsAbsolute, Row2IsAbsolute, Column2IsAbsolute);
        }
    }
}
