/*
 * Command that ignores its element argument and only asks the sheet view model to show its cell
 * value list.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin
{
    public class ShowCellValueListCommand : SheetViewModelCommand<SheetViewModelElement>
    {
        protected override void Execute(SheetViewModel viewModel, SheetViewModelElement element)
        {
            viewModel.ShowCellValueList();
        }

       
    }
}
