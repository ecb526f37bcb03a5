/*
 * Records one cell edit so that it can be reversed later. The constructor takes a snapshot of the
 * cell's location, its prior value, its override state and its estimate state, then subscribes to
 * the host's commit-edit and cancel-edit streams. On commit, it compares the new state with the
 * snapshot to decide which undo kinds apply: text, override or estimate. On cancel, it marks
 * itself invalid. Either way it unsubscribes. Execute navigates back to the cell, reverses the
 * recorded changes, recalculates and refreshes the active sheet.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel
{
    public sealed class CellUndoItem : IUndoItem
    {
        public CellUndoItem(
            IActiveCellViewModel activeCellViewModel,
            Func<IFormsetViewModel> fsModel,
            SheetViewModelObservableSubjectHost subjectHost,
            Func<ICell, IRuntimeElement> getValue)
        {
            Id = Guid.NewGuid();
            // Cells with no presentation, check boxes, and locked or system-locked cells give an
            // item that is marked invalid at once. No fields are captured and nothing is
            // subscribed, so _fsModel stays null and Execute cannot run on such an item.
            if (activeCellViewModel.Presentation == null ||
                activeCellViewModel.Presentation.PresentationTypeHint == CellPresentationType.CheckBox ||
                activeCellViewModel.Presentation.LockState == CellPresentationLockState.Locked ||
                activeCellViewModel.Presentation.LockState == CellPresentationLockState.System)
            {
                IsValid = false;
                return;
            }

            _activeCellViewModel = activeCellViewModel;
            _previousLocation = _activeCellViewModel.ViewLocation;
            _fsModel = fsModel;
            _getValue = getValue;
            AttachToSubjectHost(subjectHost);
            _wasEstimate = CellMetadataHelper.CurrentCellIsEstimated(
                _fsModel()
                    .ActiveSheetView as IHasSelectedActiveModelCell);
            _wasOverridden = _activeCellViewModel.IsOverridden;
            // Table cells keep their prior value as the view model's entered value. Other cells
            // keep the element value read through _getValue, and Execute restores each through the
            // same path.
            _isTable = _getValue(_activeCellViewModel.Cell).Value.IsTable;
            _previousValue = _isTable
                ? _activeCellViewModel.EnteredValue
                : _getValue(_activeCellViewModel.Cell).Value;

        }
        public void Execute()
        {
            // The flag is raised for the whole restore and cleared afterwards, whether or not
            // navigation succeeded.
            _fsModel().IsUndoInProgress = true;
            if (Navigate(_fsModel(), _previousLocation))
            {
                // Restoring text and clearing an override are exclusive. An override undo only
                // arises when the text changed, and it is reversed by ClearOverride instead.
                if (!IsOverrideUndo && IsTextUndo)
                {
                    if (_isTable)
                    {
                        _activeCellViewModel.Value = _previousValue;
                    }
                    else
                    {
                        _getValue(_activeCellViewModel.Cell).Value = _previousValue;
                    }
                }
                if (IsOverrideUndo)
                {
                    _activeCellViewModel.ClearOverride();
                }
                // The estimate flag is toggled back, because commit recorded that it differed from
                // the snapshot.
                if (IsEstimateUndo)
                {
                    CellMetadataHelper.ToggleCurrentCellIsEstimated(
                        _fsModel()
                            .
                            ActiveSheetView as IHasSelectedActiveModelCell);
                }
                _fsModel().Recalculate();
                _fsModel().ActiveSheetView.Refresh();
            }
            _fsModel().IsUndoInProgress = false;
            // This runs even if navigation failed, and it re-targets the active sheet view at the
            // recorded location.
            if (!IsOverrideUndo)
            {
                _fsModel().ActiveSheetView.SetActiveViewLocation(Location);
            }
        }

        private bool IsOverrideUndo { get; set; }

        private bool IsEstimateUndo { get; set; }

        private bool IsTextUndo { get; set; }

        /// <summary>
        /// Becomes true on the first assignment to IsValid. This tells "not yet decided" apart from
        /// "decided invalid".
        /// </summary>
        public bool IsValidated { get; private set; }

        public bool IsValid
        {
            get { return _isValid; }
            private set
            {
                _isValid = value;
                IsValidated = true;
            }
        }

        public bool IsStillInFormset
        {
            get { return _fsModel().IsLocationOnFormset(_previousLocation); }
        }

        public IUniformId Location
        {
            get { return _previousLocation; }
        }

        public Guid Id { get; private set; }

        private void CancelingEdit(object unused)
        {
            IsValid = false;
            DetachFromSubjectHost();
        }

        private void CommitingEdit(object unused)
        {
            // Compares string forms. For example, a prior value of "100" committed again as "100"
            // gives no text undo.
            IsTextUndo = (_isTable
                ? _activeCellViewModel.EnteredValue.AsString
                : _getValue(_activeCellViewModel.Cell).Value.AsString)
                          != _previousValue.AsString;
            IsEstimateUndo = (_wasEstimate != CellMetadataHelper.CurrentCellIsEstimated(
                _fsModel()
                    .ActiveSheetView as IHasSelectedActiveModelCell));
            // An override undo applies only on an overridable cell that was not overridden before
            // and whose text changed, that is, when this edit created the override.
            IsOverrideUndo = (_activeCellViewModel.Presentation.LockState == CellPresentationLockState.Overridable
                              && !_wasOverridden && IsTextUndo);
            // An edit that changed nothing stays invalid.
            IsValid = IsTextUndo || IsOverrideUndo || IsEstimateUndo;
            DetachFromSubjectHost();
        }

        private void AttachToSubjectHost(SheetViewModelObservableSubjectHost subjectHost)
        {
            _tokenCancelEdit = subjectHost.CellCancelingEdit.Subscribe(CancelingEdit);
            _tokenCommitingEdit = subjectHost.CellCommitingEdit.Subscribe(CommitingEdit);
        }

        private void DetachFromSubjectHost()
        {
            if (_tokenCommitingEdit != null)
            {
                _tokenCommitingEdit.Dispose();
            }
            if (_tokenCancelEdit != null)
            {
                _tokenCancelEdit.Dispose();
            }
            _tokenCommitingEdit = null;
            _tokenCancelEdit = null;
        }

        /// <summary>
        /// Moves in three steps: to the form holding the destination, then to the sheet on that
        /// form, then to the cell. Each step returns false at the first one that cannot reach the
        /// destination.
        /// </summary>
        private bool Navigate(IFormsetViewModel formset, IUniformId destination)
        {
            //this is necessary to navigate to the correct form when the bookmark doesn't have a sheet in the current form (i.e. in response section e / table /
            if (formset.ActiveFormView == null || !formset.ActiveFormView.IsLocationOnForm(destination))
            {
                if (!formset.SetActiveViewLocation(destination))
                {
                    return false;
                }
            }

            // we have to set the form view first in the above, if the location is on a form other than the current we run into problems
            // so we check it first and then try an Active view here.  For a case like comments, the form view's active child will be a statement
            // ( so we hit the first if), and comment may not be on the current form in the below if
            if (!formset.ActiveSheetView.IsLocationOnSheet(destination))
            {
                if (!formset.ActiveFormView.SetActiveViewLocation(destination))
                {
                    return false;
                }
            }

            if (!formset.ActiveSheetView.SetActiveViewLocation(destination))
            {
                return false;
            }
            return true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Can be called more than once. Only the first call with disposing set unsubscribes from
        /// the host.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                DetachFromSubjectHost();
            }
            _disposed = true;
        }

        #endregion

        private bool _isValid;
        private readonly bool _wasOverridden;
        private readonly bool _wasEstimate;
        private readonly bool _isTable;
        private readonly IActiveCellViewModel _activeCellViewModel;
        private readonly RuntimeValue _previousValue;
        private readonly IUniformId _previousLocation;
        private readonly Func<IFormsetViewModel> _fsModel;
        private readonly Func<ICell, IRuntimeElement> _getValue;

        private IDisposable _tokenCancelEdit;
        private IDisposable _tokenCommitingEdit;
        private bool _disposed;
    }
}
