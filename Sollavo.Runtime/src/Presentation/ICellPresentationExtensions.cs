/*
 * Shortcuts that read the alignment, word wrap and OCR settings of a cell presentation through its
 * CellFormat. Where the format's alignment depends on the cell's value, that value is passed
 * through. A further method tests whether keyboard tabbing may land on the cell.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;
using System.Windows;

namespace Sollavo.Runtime.Presentation
{
    public static class ICellPresentationExtensions
    {
        public static System.Windows.TextAlignment TextAlignmentForPresentation(this ICellPresentation cellPresentation, Variant value)
        {
            return cellPresentation.CellFormat.TextAlignmentForCellFormat(value);
        }

        public static System.Windows.HorizontalAlignment HorizontalAlignmentForPresentation(this ICellPresentation cellPresentation, Variant value)
        {
            return cellPresentation.CellFormat.HorizontalAlignmentForCellFormat(value);
        }

        public static HorizontalAlignment HorizontalAlignmentResolveGeneral(this ICellPresentation cellPresentation, Variant value)
        {
            return cellPresentation.CellFormat.HorizontalAlignmentResolveGeneral(value);
        }

        public static System.Windows.VerticalAlignment VerticalAlignmentResolve(this ICellPresentation cellPresentation)
        {
            return cellPresentation.CellFormat.VerticalAlignment;
        }

        public static bool WordWrapResolve(this ICellPresentation cellPresentation)
        {
            return cellPresentation.CellFormat.WordWrap;
        }

        public static bool OcrAlignmentResolve(this ICellPresentation cellPresentation)
        {
            return cellPresentation.CellFormat.OcrAlignment;
        }

        public static bool CanBeTabbedInto(this ICellPresentation cell)
        {
            // Returns true only when the cell is bound to a cell id and its lock state is Unlocked
            // or Overridable. An unbound cell, or any other lock state, gives false.
            return cell.BoundCellId != null && (cell.LockState == CellPresentationLockState.Unlocked || cell.LockState == CellPresentationLockState.Overridable);
        }
    }
}
