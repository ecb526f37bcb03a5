using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Commits the active cell's edit; the element argument is not used.
    /// </summary>
    public class CommitEditCellElementCommand : SheetViewModelCommand<CellElement>
    {
        protected override void Execute(SheetViewModel viewModel, CellElement element)
        {
            viewModel.ActiveCellModel.CommitEdit();
        }
    }
}
