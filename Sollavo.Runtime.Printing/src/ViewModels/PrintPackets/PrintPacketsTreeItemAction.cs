/*
 * Records one change to a node of a copy's print tree so it can be undone. Undo restores the print
 * timing, swaps the node back with the stored node, or moves it to the stored position.
 */
using Sollavo.Core;

namespace Sollavo.Runtime.Printing.ViewModels.PrintPackets
{
    public class PrintPacketsTreeItemAction<T> : IAction
    {
        private readonly PrintPacketsTreeItemViewModel _printPacketsTreeItemViewModel;
        private readonly PrintPacketsActionType _actionType;
        private readonly T _previousValue;

        public PrintPacketsTreeItemAction(
            PrintPacketsTreeItemViewModel printPacketsTreeItemViewModel,
            PrintPacketsActionType actionType,
            T previousValue)
        {
            _printPacketsTreeItemViewModel = printPacketsTreeItemViewModel;
            _actionType = actionType;
            _previousValue = previousValue;
        }

        public void Undo()
        {
            switch (_actionType)
            {
                // Types other than these three do nothing on undo.
                case PrintPacketsActionType.ChangeWhenToPrint:
                    _printPacketsTreeItemViewModel.SelectedValueWhenToPrint = _previousValue.ToString();
                    break;
                case PrintPacketsActionType.SwitchItemPosition:
                    // The stored value is the node this one was swapped with. Swapping again puts
                    // both nodes back in place.
                    _printPacketsTreeItemViewModel.SwitchPositionWith(_previousValue as PrintPacketsTreeItemViewModel);
                    break;
                case PrintPacketsActionType.UpdateItemPosition:
                    // The stored position is offset by one before it is applied: a stored 2 moves
                    // the item with UpdatePosition(3).
                    _printPacketsTreeItemViewModel.UpdatePosition(System.Convert.ToInt32(_previousValue) + 1);
                    break;
            }
        }
    }
}
