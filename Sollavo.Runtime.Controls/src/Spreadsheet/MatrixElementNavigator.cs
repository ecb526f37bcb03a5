using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.Spreadsheet
{
    /// <summary>
    /// Tab order of a spreadsheet: the cells that sit in the sheet's matrix, in the order of their
    /// matrix positions.
    /// </summary>
    public class MatrixElementNavigator : PrevNextLookupElementNavigator<CellElement>
    {
        public MatrixElementNavigator(IEnumerable<CellElement> navigableItems)
            : base(navigableItems,
                item => item,
                item => item.CellPresentation is IMatrixCellPresentation,
                items => items.OrderBy(item => ((IMatrixCellPresentation)item.CellPresentation).CellPosition))
        {
        }
    }
}
