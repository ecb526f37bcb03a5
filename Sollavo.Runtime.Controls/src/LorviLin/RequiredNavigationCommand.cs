using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin
{
    /// <summary>
    /// Required Navigation command.
    /// </summary>
    public class RequiredNavigationCommand : SheetViewModelCommand<SheetViewModelElement>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="direction"></param>
        public RequiredNavigationCommand(FocusNavigationDirection direction)
        {
            _direction = direction;
        }

        /// <summary>
        /// Overrides the Execute function.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="element"></param>
        protected override void Execute(SheetViewModel viewModel, SheetViewModelElement element)
        {
            // Command that moves focus between required cells in the direction fixed at
            // construction, using the navigator registered under LorviLinNavigationTypes.Required.
            var navigator = viewModel.NavigationServices.GetNavigator(LorviLinNavigationTypes.Required);
            if (navigator == null) return;

            // The current cell's edit is committed before the next element is chosen, so focus
            // never leaves with uncommitted input. The command returns without focusing anything
            // if there is no navigator or no target, and NavigationInProgress is set just before
            // focus moves.
            viewModel.ExecuteCommand(SheetViewModelCommands.CommitEditCellElement, element);
            var next = navigator.NavigateToElement(element, _direction);
            if (next == null) return;
            viewModel.NavigationInProgress = true;
            SheetViewModelCommands.FocusCellElement.Execute(next);
        }

        private readonly FocusNavigationDirection _direction;
    }
}
