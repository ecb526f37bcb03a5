/*
 * Keeps one printed copy's settings and form tree editable with undo. Each overridden setter, and
 * every node of the bound tree through its recorder callback, sends an action holding the old
 * value to Record. Record pushes it onto a stack unless an undo, the constructor's setup or a
 * reset is running. Undo pops and reverses one action at a time, and ResetToDefaults drops the
 * whole history. Selection uses an anchor item for Shift ranges, and the anchor is cleared
 * whenever the tree is replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Printing.Models;

namespace Sollavo.Runtime.Printing.ViewModels.PrintPackets
{
    /// <summary>
    /// One copy of a print packet: its printer, copy count, duplex and watermark, and the order of
    /// its forms. Every change is kept so that it can be undone, and HasChanges tells whether any
    /// is left.
    /// </summary>
    public class PrintPacketsCopyViewModel : BaseCopyItemViewModel<PrintPacketsTreeItemViewModel>
    {
        /// <summary>
        /// Undo takes back changes newest first, one action for each recorded change.
        /// </summary>
        private readonly Stack<IAction> _actions = new Stack<IAction>();
        /// <summary>
        /// Used as the device name whenever the copy item's own device name is null, empty or
        /// whitespace.
        /// </summary>
        private readonly string _defaultPrintDevice;
        /// <summary>
        /// While true, Record drops every action, so changes made by setup, Undo or a reset never
        /// reach the stack.
        /// </summary>
        private bool _undoing;
        /// <summary>
        /// The item a Shift-click range is measured from; it is set by plain clicks and
        /// Ctrl-clicks.
        /// </summary>
        private PrintPacketsTreeItemViewModel _selectionAnchor;

        public PrintPacketsCopyViewModel(
            IPrintCopyItem copyItemModel,
            string copyHeader,
            bool copySupportsDuplex,
            bool copySupportsStaple,
            bool copySupportsWatermark,
            IEnumerable<IPrintDevice> printers,
            string printDeviceName,
            bool isClientPortalUploadSupported)
        {
            _copySupportsDuplex = copySupportsDuplex;
            _copySupportsStaples = copySupportsStaple;
            _copySupportsWatermark = copySupportsWatermark;
            _defaultPrintDevice = printDeviceName;
            CopyItem = copyItemModel;
            CopyHeader = copyHeader;
            IsDuplexEnable = _copySupportsDuplex;
            IsPrintingToClientPortalVisible = isClientPortalUploadSupported;
            _rootPrintableItemVm = new PrintPacketsTreeItemViewModel("Root");

            // The initial values below go through the same setters as user edits, so the flag
            // keeps them from being recorded as changes.
            _undoing = true;
            try
            {
                IsWatermarkChecked = CopyItem.IsWatermark && _copySupportsWatermark;
                LoadPrintDevices(printers, string.IsNullOrWhiteSpace(copyItemModel.PrintingDeviceName) ? printDeviceName : copyItemModel.PrintingDeviceName);
                // A copy count outside 1..10 becomes 1; for example 0 or 11 is stored as 1. It is
                // written straight to the model, not through the recorded setter.
                if (CopyItem.Copies <= 0 || CopyItem.Copies > 10)
                {
                    CopyItem.Copies = 1;
                }
                UploadToClientPortal = CopyItem.UploadToClientPortal && IsPrintingToClientPortalVisible;
            }
            finally
            {
                // Reset in finally so that a throwing setter cannot leave recording switched off
                // for good.
                _undoing = false;
            }

            // Becomes true only once a non-null tree arrives in OnRootTreeItemChanged;
            // ResetToDefaults checks it before syncing the tree.
            IsLoaded = false;
        }

        /// <summary>
        /// False again after every recorded action is undone or after ResetToDefaults clears the
        /// stack.
        /// </summary>
        public bool HasChanges => _actions.Count > 0;

        public IEnumerable<PrintPacketsTreeItemViewModel> SelectedItems
        {
            // The whole tree is walked lazily each time the result is enumerated.
            get { return _rootPrintableItemVm.Descendants().Where(item => item.IsSelected); }
        }

        public event EventHandler<EventArgs<IEnumerable<PrintPacketsTreeItemViewModel>>> ItemsMoved;

        public override void OnRootTreeItemChanged(PrintPacketsTreeItemViewModel oldValue, PrintPacketsTreeItemViewModel newValue)
        {
            if (oldValue != null)
            {
                // Detaching the old tree stops its later edits from landing on this copy's undo
                // stack.
                oldValue.SetActionRecorder(null);
            }

            if (newValue != null)
            {
                // The copy item is synced with the new tree before the recorder is attached, so
                // the sync is not recorded.
                CopyItem.SynchronizeCopyItems(newValue);
                newValue.SetActionRecorder(Record);
                IsLoaded = true;
            }

            // The old anchor may belong to the replaced tree, so a Shift range cannot start from
            // it.
            _selectionAnchor = null;
            NotifyPropertyChanged(nameof(CopyItems));
            NotifyPropertyChanged(nameof(CopyItemsView));
        }

        /// <summary>
        /// A plain click selects only the item (or nothing, for null); Ctrl toggles the item; Shift
        /// selects every sibling in view between the last clicked item and this one.
        /// </summary>
        public void ChangeSelection(PrintPacketsTreeItemViewModel item, bool isCtrlPressed, bool isShiftPressed = false)
        {
            if (item != null && isCtrlPressed)
            {
                // Ctrl leaves every other selection as it is and moves the anchor to this item.
                item.IsSelected = !item.IsSelected;
                _selectionAnchor = item;
                return;
            }

            // The anchor is read before everything is deselected, because the Shift range below
            // needs it.
            var anchor = _selectionAnchor;
            _rootPrintableItemVm.Descendants().ForEach(i => i.IsSelected = false);
            if (item == null)
            {
                _selectionAnchor = null;
                return;
            }

            // A range is only built between siblings under a non-null parent, and the anchor stays
            // put so the next Shift-click also measures from it. For example, anchor at 2 and
            // click at 5 selects positions 2 to 5 inclusive. In any other case the click falls
            // through to a single selection.
            if (isShiftPressed && anchor != null && anchor.Parent == item.Parent && item.Parent != null)
            {
                var from = Math.Min(anchor.PositionIndex, item.PositionIndex);
                var to = Math.Max(anchor.PositionIndex, item.PositionIndex);
                // Only items in the parent's view are selected.
                item.Parent.ChildrenView.OfType<PrintPacketsTreeItemViewModel>()
                    .Where(i => i.PositionIndex >= from && i.PositionIndex <= to)
                    .ForEach(i => i.IsSelected = true);
                return;
            }

            item.IsSelected = true;
            _selectionAnchor = item;
        }

        /// <summary>
        /// Moves the items, in the order given, to start at position among their siblings.
        /// </summary>
        public void MoveItemsAt(List<PrintPacketsTreeItemViewModel> items, int position)
        {
            if (items == null || items.Count == 0) { return; }

            // Items are moved in their current tree order, whatever the list order. For example,
            // items at 7 and 3 moved to position 1 end at 1 (the former 3) and 2 (the former 7).
            var ordered = items.OrderBy(i => i.PositionIndex).ToList();
            for (var i = 0; i < ordered.Count; i++)
            {
                var item = ordered[i];
                // Each item gets its own action holding its position before the move, so one Undo
                // takes back one item's move.
                Record(new PrintPacketsTreeItemAction<int>(item, PrintPacketsActionType.UpdateItemPosition, item.PositionIndex - 1));
                item.UpdatePosition(position + i);
            }

            // Raised once, after all items have moved, with the items in the order they were
            // placed.
            ItemsMoved?.Invoke(this, new EventArgs<IEnumerable<PrintPacketsTreeItemViewModel>>(ordered));
        }

        /// <summary>
        /// Takes back the last change.
        /// </summary>
        public void Undo()
        {
            if (_actions.Count == 0) { return; }

            // Reversing an action goes through the same setters that record, so without the flag
            // each undo would push a new action.
            _undoing = true;
            try
            {
                _actions.Pop().Undo();
            }
            finally
            {
                _undoing = false;
            }

            // Raised after the flag is cleared and the action is popped, so listeners read the new
            // count.
            NotifyPropertyChanged(nameof(HasChanges));
        }

        /// <summary>
        /// Shows the copy's default settings, which the package has already stored.
        /// </summary>
        public void ResetToDefaults(IPrintCopyItem copyItem)
        {
            _undoing = true;
            try
            {
                CopyItem = copyItem;
                IsWatermarkChecked = CopyItem.IsWatermark && _copySupportsWatermark;
                SetDefaultSelectedDevice(string.IsNullOrWhiteSpace(copyItem.PrintingDeviceName) ? _defaultPrintDevice : copyItem.PrintingDeviceName);
                // The tree can be synced only once one is bound; before that,
                // OnRootTreeItemChanged syncs it on arrival.
                if (IsLoaded)
                {
                    CopyItem.SynchronizeCopyItems(_rootPrintableItemVm);
                }
            }
            finally
            {
                _undoing = false;
            }

            // The stored defaults become the new base line, so no earlier change can be undone.
            _actions.Clear();
            NotifyPropertyChanged(nameof(HasChanges));
        }

        private void Record(IAction action)
        {
            if (_undoing) { return; }

            _actions.Push(action);
            // Parent view models watch this notification to refresh their Save and Undo state.
            NotifyPropertyChanged(nameof(HasChanges));
        }

        protected override void SetSelectedDevice(PrintDeviceItem printer)
        {
            // Each override records the value it is about to replace before the base setter
            // changes it; the device comes from the field, the other values from CopyItem.
            Record(new PrintPacketsCopyItemAction<PrintDeviceItem>(this, PrintPacketsActionType.ChangeSelectedDevice, _selectedDeviceItem));
            base.SetSelectedDevice(printer);
        }

        protected override void SetNumberOfCopies(int value)
        {
            Record(new PrintPacketsCopyItemAction<int>(this, PrintPacketsActionType.ChangeNumberOfCopies, CopyItem.Copies));
            base.SetNumberOfCopies(value);
        }

        protected override void SetDuplexCheckState(bool state)
        {
            Record(new PrintPacketsCopyItemAction<bool>(this, PrintPacketsActionType.CheckDuplex, CopyItem.IsDuplex));
            base.SetDuplexCheckState(state);
        }

        protected override void SetWatermarkCheckState(bool state)
        {
            Record(new PrintPacketsCopyItemAction<bool>(this, PrintPacketsActionType.CheckWatermark, CopyItem.IsWatermark));
            base.SetWatermarkCheckState(state);
        }

        protected override void SetTextWatermark(string text)
        {
            Record(new PrintPacketsCopyItemAction<string>(this, PrintPacketsActionType.ChangeTextWatermark, CopyItem.TextWatermark));
            base.SetTextWatermark(text);
        }

        protected override void SetUploadToClientPortal(bool value)
        {
            Record(new PrintPacketsCopyItemAction<bool>(this, PrintPacketsActionType.ChangeUploadToClientPortal, CopyItem.UploadToClientPortal));
            base.SetUploadToClientPortal(value);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
            {
                // Detaching the tree stops its nodes from calling Record on a disposed object.
                _rootPrintableItemVm?.SetActionRecorder(null);
                _actions.Clear();
                // Dropping the handlers releases whoever subscribed to ItemsMoved.
                ItemsMoved = null;
            }

            base.Dispose(disposing);
        }
    }
}
