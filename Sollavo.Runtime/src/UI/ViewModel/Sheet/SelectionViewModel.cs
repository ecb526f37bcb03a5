/*
 * Holds the sheet's current selection: a list of selected items plus an active range and an active
 * cell. Each public change method first asks the sheet to begin a selection change unless
 * IsHoverSelection is set, returns false if refused, then updates the list and active items and
 * raises SelectionChanged. Range selections get a separate active-cell item outside the list,
 * while positioned-cell selections reuse one item for all roles.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class SelectionViewModel : SheetViewModelElementBase
    {
        private SelectedItemViewModel _activeRange;
        private SelectedItemViewModel _activeCell;

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Copies the delegate to a local so a handler removed between the check and the call can't
        /// leave it null.
        /// </summary>
        private void InvokeSelectionChanged(EventArgs e)
        {
            EventHandler eh = SelectionChanged;
            if (eh != null)
                eh(this, e);
        }

        public SelectionViewModel(SheetViewModel sheet) 
            : base(sheet)
        {
            SelectedItems = new ObservableCollection<SelectedItemViewModel>();
        }

        /// <summary>
        /// When true, selection changes skip Sheet.BeginSelectionChange and so can't be refused.
        /// </summary>
        public bool IsHoverSelection { get; set; }

        public ObservableCollection<SelectedItemViewModel> SelectedItems { get; private set; }

        public SelectedItemViewModel ActiveRange
        {
            get { return _activeRange; }
            private set
            {
                _activeRange = value;
                OnPropertyChanged("ActiveRange");
            }
        }


        public SelectedItemViewModel ActiveCell
        {
            get { return _activeCell; }
            private set
            {
                _activeCell = value;
                OnPropertyChanged("ActiveCell");
            }
        }

        public bool SetSelection(MatrixRange range)
        {
            return AddSelection(range, clearFirst: true);
        }

        public bool ClearSelection()
        {
            if (!IsHoverSelection)
            {
                if (!Sheet.BeginSelectionChange())
                    return false;
            }

            SelectedItems.Clear();
            ActiveCell = null;
            ActiveRange = null;

            InvokeSelectionChanged(new EventArgs());

            return true;
        }

        /// <summary>
        /// The active range is replaced by the union of the active cell's range and pos, so
        /// repeated extensions stay anchored at the active cell instead of accumulating; the active
        /// cell itself is unchanged. If either active item is not a range item, as after a
        /// positioned-cell selection or with nothing selected, pos is added as a new one-cell
        /// selection.
        /// </summary>
        public bool ExtendSelection(MatrixPos pos)
        {
            var activeRange = _activeCell as SelectedRangeViewModel;

            var srvm = _activeRange as SelectedRangeViewModel;

            if ((srvm != null) && (activeRange != null))
            {
                if (!IsHoverSelection)
                {
                    if (!Sheet.BeginSelectionChange())
                        return false;
                }

                var newRng = activeRange.Range.Union(pos.AsRange());

                srvm.Range = newRng;

                InvokeSelectionChanged(new EventArgs());

                return true;
            }

            return AddSelection(pos.AsRange(), clearFirst: false);
        }

        public bool AddSelection(MatrixRange range, bool clearFirst)
        {
            if (!IsHoverSelection)
            {
                if (!Sheet.BeginSelectionChange())
                    return false;
            }

            // Without clearing, earlier items stay and the new range is appended, giving a
            // multi-area selection; ActiveRange and ActiveCell still move to the new one.
            if (clearFirst)
                SelectedItems.Clear();

            // Setting Range in the initializer already computes the item's screen Position.
            var rangeViewModel = new SelectedRangeViewModel(Sheet) { Range = range };
            SelectedItems.Add(rangeViewModel);

            ActiveRange = rangeViewModel;
            // This active-cell instance is not in SelectedItems, so UpdateLayout below
            // refreshes its Position separately.
            ActiveCell = new SelectedRangeViewModel(Sheet) { Range = range, IsActiveCell = true };

            InvokeSelectionChanged(new EventArgs());

            return true;
        }


        public bool AddSelection(IPositionedCellPresentation positionedCell, bool clearFirst)
        {
            if (!IsHoverSelection)
            {
                if (!Sheet.BeginSelectionChange())
                    return false;
            }

            if (clearFirst)
                SelectedItems.Clear();

            var rangeViewModel = new SelectedPositionedCellViewModel(Sheet) { Cell = positionedCell };
            SelectedItems.Add(rangeViewModel);

            ActiveRange = rangeViewModel;
            // Because these are not range items, a later ExtendSelection falls back to adding a
            // new selection.
            ActiveCell = rangeViewModel;

            InvokeSelectionChanged(new EventArgs());

            return true;
        }

        public bool SetSelection(IPositionedCellPresentation positionedCell)
        {
            return AddSelection(positionedCell, clearFirst: true);
        }

        public void UpdateLayout()
        {
            foreach (var v in SelectedItems)
                v.UpdateLayout();
            // The Contains check skips an active cell that is already in the list, so it is
            // refreshed once.
            if (_activeCell != null && !SelectedItems.Contains(_activeCell))
                _activeCell.UpdateLayout();
        }
    }
}
