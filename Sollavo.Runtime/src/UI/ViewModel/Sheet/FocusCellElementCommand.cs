using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Makes the cell element the sheet's active cell (scrolled into view, with the keyboard
    /// focus); a navigation in progress ends here.
    /// </summary>
    public class FocusCellElementCommand : SheetViewModelCommand<CellElement>
    {
        protected override void Execute(SheetViewModel viewModel, CellElement element)
        {
            var located = element.LayedOutText as IHasSheetUniqueId;
            if (located != null)
            {
                viewModel.SetActiveCellView(located.SheetUniqueId);
            }
            viewModel.NavigationInProgress = false;
        }
    }
}
