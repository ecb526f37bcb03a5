/*
 * Navigation services for a sheet that register a single Tab navigator built only from the
 * CellElement items, so elements of other types are not part of that tab order.
 */
using System.Linq;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.Spreadsheet
{
    public class SheetBasedElementNavigationServices : DefaultElementNavigationServices
    {
        #region Overrides of DefaultElementNavigationServices

        public override void Initialize(System.Collections.Generic.IEnumerable<SheetViewModelElement> items)
        {
            Add(NavigatorType.Tab, new MatrixElementNavigator(items.OfType<CellElement>()));
        }

        #endregion
    }
}
