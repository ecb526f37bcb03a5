/*
 * Records one setting change on a print copy so it can be undone: the action keeps the copy view
 * model, which setting changed and the value before the change. Undo picks the property by action
 * type and writes the stored value back.
 */
using Sollavo.Core;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.ViewModels.PrintPackets
{
    public class PrintPacketsCopyItemAction<T> : IAction
    {
        private readonly PrintPacketsCopyViewModel _copyItemViewModel;
        private readonly PrintPacketsActionType _actionType;
        private readonly T _previousValue;

        public PrintPacketsCopyItemAction(PrintPacketsCopyViewModel copyItemViewModel, PrintPacketsActionType actionType, T previousValue)
        {
            _copyItemViewModel = copyItemViewModel;
            _actionType = actionType;
            _previousValue = previousValue;
        }

        public void Undo()
        {
            // Only these six action types are handled; any other type makes Undo do nothing. Each
            // case converts the value to the property's type, so the stored T must convert; for
            // example, Convert.ToBoolean on a boxed true gives true. For the device case, `as`
            // gives null unless T holds a PrintDeviceItem.
            switch (_actionType)
            {
                case PrintPacketsActionType.ChangeSelectedDevice:
                    _copyItemViewModel.SelectedDeviceItem = _previousValue as PrintDeviceItem;
                    break;
                case PrintPacketsActionType.ChangeNumberOfCopies:
                    _copyItemViewModel.Copies = System.Convert.ToInt32(_previousValue);
                    break;
                case PrintPacketsActionType.CheckDuplex:
                    _copyItemViewModel.IsDuplexChecked = System.Convert.ToBoolean(_previousValue);
                    break;
                case PrintPacketsActionType.CheckWatermark:
                    _copyItemViewModel.IsWatermarkChecked = System.Convert.ToBoolean(_previousValue);
                    break;
                case PrintPacketsActionType.ChangeTextWatermark:
                    _copyItemViewModel.TextWatermark = _previousValue.ToString();
                    break;
                case PrintPacketsActionType.ChangeUploadToClientPortal:
                    _copyItemViewModel.UploadToClientPortal = System.Convert.ToBoolean(_previousValue);
                    break;
            }
        }
    }
}
