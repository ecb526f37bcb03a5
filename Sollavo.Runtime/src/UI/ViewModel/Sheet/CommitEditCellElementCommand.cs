using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Commits the sheet's edit of the active cell (nothing to do when no edit is open); the
    /// element argument is not used.
    /// </summary>
    public class CommitEditCellElementCommand : SheetViewModelCommand<CellElement>
    {
        protected override void Execute(SheetViewModel viewModel, CellElement element)
        {
            viewModel.CommitEdit();
        }
    }
}
