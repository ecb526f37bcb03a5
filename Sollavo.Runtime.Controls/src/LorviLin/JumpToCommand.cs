/*
 * Executing shows a message box with a fixed text and ignores both the view model and the element
 * passed in.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System.Windows;

namespace Sollavo.Runtime.Controls.LorviLin
{
    public class JumpToCommand : SheetViewModelCommand<SheetViewModelElement>
    {
        protected override void Execute(SheetViewModel viewModel, SheetViewModelElement element)
        {
            MessageBox.Show("Jumping too");
        }
    }
}
