/*
 * Moves focus from a sheet element to its neighbour in a fixed direction. It asks the view model
 * for the arrow-key navigator and stops if there is none. Otherwise it commits any edit on the
 * current element, asks the navigator for the target, and, if one exists, sets
 * NavigationInProgress and runs FocusCellElement on it.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls.LorviLin
{
    public class DirectionNavigationCommand : SheetViewModelCommand<SheetViewModelElement>
    {
        /// <summary>
        /// Fixed per instance, so each direction needs its own command object.
        /// </summary>
        private readonly FocusNavigationDirection _direction;

        public DirectionNavigationCommand(FocusNavigationDirection direction)
        {
            _direction = direction;
        }

        protected override void Execute(SheetViewModel viewModel,
                                    SheetViewModelElement element)
        {
            var navigator = viewModel.NavigationServices.
                    GetNavigator(LorviLinNavigationTypes.ArrowKey);
            // With no arrow-key navigator the command does nothing, not even the commit.
            if (navigator is null) { return; }

            // Stop edit.
            viewModel.ExecuteCommand(SheetViewModelCommands.CommitEditCellElement, element);

            // The edit is committed before the lookup, so it stays committed even when no
            // neighbour exists in that direction.
            var navigatorElement = navigator.NavigateToElement(element, _direction);
            if (navigatorElement is null) { return; }

            // Allow target element to implement shiftvertical
            viewModel.NavigationInProgress = true;

            SheetViewModelCommands.FocusCellElement.Execute(navigatorElement);
        }
    }
}
