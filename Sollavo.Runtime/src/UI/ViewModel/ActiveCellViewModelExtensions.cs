/*
 * Reads the cell behind an active-cell view model, returning null or false as soon as the view
 * model or its cell is missing. GetCellName prefers the cell's global name taken from its
 * data-binding id and otherwise uses its position text. HasIdxOrReflectFormula reports whether the
 * formula parses as an IDX call or a REFLECT call.
 */
using System.Linq;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
    public static class ActiveCellViewModelExtensions
    {
        public static string GetCellName(this IActiveCellViewModel cellVM)
        {
            if (cellVM == null)
            {
                return null;
            }

            var cell = cellVM.Cell;
            if (cell == null)
            {
                return null;
            }

            // Walks the data-binding id up to its GlobalName-axis ancestor; null here means the
            // cell has no global name.
            var cellName = cell.DataBindingName.GetParentId(FormsetUniformIdAxis.GlobalName);
            if (cellName != null)
            {
                return cellName.Segment.GetValue<string>();
            }
            else
            {
                return cell.Position.ToString(false, false);
            }
        }

        public static bool HasIdxOrReflectFormula(this IActiveCellViewModel cellVm)
        {
            if (cellVm == null)
            {
                return false;
            }

            var cell = cellVm.Cell;
            if (cell == null)
            {
                return false;
            }

            // A cell without a formula, or with null or empty formula text, returns false before
            // any parsing is attempted.
            if (!cell.HasFormula || string.IsNullOrEmpty(cell.Formula))
            {
                return false;
            }

            // Find out if this is an IDX
            var IDXargs = cell.ParseFunctionIdxFormulaForArguments();
            if (!IDXargs.IsNullOrEmpty())
            {
                return true;
            }

            // Find out if this is a REFLECT
            var REFLECTargs = cell.ParseFunctionFormulaForArguments("REFLECT");
            if (!REFLECTargs.IsNullOrEmpty())
            {
                return true;
            }

            return false;
        }
    }
}
