/*
 * Cancels the edit on the view model's active cell model; the cell element passed in is not used.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    internal class CancelEditCellElementCommand : SheetViewModelCommand<CellElement>
    {
        protected override void Execute(SheetViewModel viewModel, CellElement element)
        {
            viewModel.ActiveCellModel.CancelEdit();
        }
    }
}
