using System;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Focusing a cell through this command always throws NotImplementedException.
    /// </summary>
    public class FocusCellElementCommand : SheetViewModelCommand<CellElement>
    {
        protected override void Execute(SheetViewModel viewModel, CellElement element)
        {
            throw new NotImplementedException();
        }
    }
}
