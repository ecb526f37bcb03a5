/*
 * Keeps a list of rows that mirrors the scratch pad of whichever form holds the active cell, and
 * keeps their values and formulas in step with the underlying cells. Setting FormsetViewModel
 * subscribes to active-cell changes, a cell observable and the shared unlock subject. Switching
 * forms resubscribes to that scratch pad's add and remove events and clears the list, so the Cells
 * getter rebuilds it lazily. Cell updates flow into TrackCell, which skips cells held by an
 * EditLock; disposing the lock pushes the cell through again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UniformIds;
 
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.ScratchPadTool
{
    public class ScratchPadViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so it is shared by every instance: ids of cells under an EditLock, whose updates
        /// TrackCell ignores.
        /// </summary>
        private static readonly HashSet<IUniformId> _lockedCell = new HashSet<IUniformId>();
        /// <summary>
        /// Also static, and each instance with a formset subscribes to it, so releasing a lock
        /// re-sends the cell to all of them.
        /// </summary>
        private static readonly Subject<ICell> _unLockedCellUpdater = new Subject<ICell>();
 
        /// <summary>
        /// Built by RebuildCellsList and used by CellAdded, CellRemoved and TrackCell to find a row
        /// by its id.
        /// </summary>
        private Dictionary<IUniformId, ScratchPadCell> _cellLookup;
        private ObservableCollection<ScratchPadCell> _cells;
        private IFormsetViewModel _formsetViewModel;
        private IDisposable _cellUpdateSubscription;
        private ICellObservable<ICell> _updater;
        private IDisposable _scratchpadUpdateSubscription;
 
        public EventHandler<EventArgs<IUniformId>> SelectedItemChanged;
 
        public IFormsetViewModel FormsetViewModel
        {
            get => _formsetViewModel;
            set
            {
                if (_formsetViewModel == value)
                    return;
 
                _formsetViewModel = value;
 
                // Old subscriptions are dropped before the null check, so clearing the formset
                // stops all updates.
                CleanUp(ref _cellUpdateSubscription);
 
                if (_formsetViewModel == null)
                    return;
 
                _updater = FormsetViewModel.Formset.CreateCellObservable();
                _cellUpdateSubscription = new CompositeDisposable(
                    _formsetViewModel.ActiveCellViewChanged.Subscribe(TrackActiveForm),
                    _updater.Subscribe(TrackCell),
                    _unLockedCellUpdater.Subscribe(TrackCell)
                );
                // Picks up the current active cell's form at once, without waiting for a change
                // event.
                TrackActiveForm(_formsetViewModel.ActiveCellView);
            }
        }
 
        private void CleanUp(ref IDisposable subscription)
        {
            if (subscription == null)
                return;
 
            subscription.Dispose();
            subscription = null;
        }
 
        private IForm GetForm(IActiveCellViewModel activeCell)
        {
            return activeCell?.Cell?.Sheet?.Form;
        }
 
        private void TrackActiveForm(IActiveCellViewModel activeCell)
        {
            IForm form = GetForm(activeCell);
            // For the same form, the existing scratch pad subscriptions and list are kept.
            if (form == null || form == ActiveForm)
                return;
 
            ActiveForm = form;
 
            CleanUp(ref _scratchpadUpdateSubscription);
 
            _scratchpadUpdateSubscription = new CompositeDisposable(
                form.ScratchPad.CellAdded.Subscribe(CellAdded),
                form.ScratchPad.CellRemoved.Subscribe(CellRemoved)
            );
            // With the list nulled and "Cells" raised, the next read of Cells rebuilds it from the
            // new form.
            _cells = null;
            PropertyChanged.RaiseEvent(this, "Cells");
        }
 
        public IForm ActiveForm { get; private set; }
 
        public ScratchPadCell SelectedItem { get; set; }
 
        public ObservableCollection<ScratchPadCell> Cells
        {
            get
            {
                // Returns null while no formset is set.
                if (_cells == null && FormsetViewModel != null)
                    RebuildCellsList();
 
                return _cells;
            }
        }
 
        private void RebuildCellsList()
        {
            // Rows that come back null are dropped; two rows with the same Id would make
            // ToDictionary throw.
            List<ScratchPadCell> cells = ActiveForm.ScratchPad.Cells.Select(GetCellViewModel).WhereNotNull().ToList();
            _cellLookup = cells.ToDictionary(x => x.Id);
            _cells = new ObservableCollection<ScratchPadCell>(_cellLookup.Values);
 
            // Resets the watch set, so only this form's scratch pad cells feed TrackCell.
            _updater.StopWatchingAll();
            _updater.StartWatching(_cellLookup.Keys);
        }
 
        private void CellAdded(ICell cell)
        {
            ScratchPadCell scratchCell = GetCellViewModel(cell);
            // Going through the Cells property rebuilds the list first if it was cleared; the
            // indexer below overwrites rather than throwing on an existing id.
            Cells.Add(scratchCell);
            _cellLookup[scratchCell.Id] = scratchCell;
            _updater.StartWatching(scratchCell.Id.Return());
        }
 
        private void CellRemoved(ICell cell)
        {
            // Watching stops even when the cell has no row.
            _updater.StopWatching(cell.UniformId.Return());
            if (_cellLookup.TryGetValue(cell.UniformId, out ScratchPadCell cellModel))
            {
                Cells.Remove(cellModel);
                _cellLookup.Remove(cell.UniformId);
            }
        }
 
        public void DeleteSelectedItem()
        {
            // Unnamed rows are deleted by cell reference, named ones by name.
            if (string.IsNullOrEmpty(SelectedItem.Name))
                ActiveForm.ScratchPad.Delete(SelectedItem.Cell);
            else
                ActiveForm.ScratchPad.Delete(SelectedItem.Name);
        }
 
        private void TrackCell(ICell cell)
        {
            if (_lockedCell.Contains(cell.UniformId))
                return;
 
            // Ignores updates for cells that are not in the current list.
            if (!_cellLookup.TryGetValue(cell.UniformId, out ScratchPadCell field))
                return;
 
            // The value refreshes on every update; the name and formula refresh only when the
            // formula differs.
            field.Value = cell.Value.AsString;
            if (field.Formula == cell.Formula)
                return;
 
            field.Name = cell.GetCellName();
            // Only named cells get their new formula copied and persisted.
            if (field.IsNamed && field.Formula != cell.Formula)
            {
                field.Formula = cell.Formula;
                ActiveForm.ScratchPad.UpdatePersistedFormula(field.Name, cell.Formula);
            }
        }
 
        public event PropertyChangedEventHandler PropertyChanged;
 
        private ScratchPadCell GetCellViewModel(ICell c)
        {
            string name = c.GetCellName();
            return new ScratchPadCell(c.Position)
            {
                Name = name,
                Value = c.CalculatedValue.ToString(),
                Formula = c.Formula,
                Cell = c
            };
        }
 
        public ScratchPadCell GetNewScratchpadCell()
        {
            // Positioned at the scratch pad's NextCell; it is not added to Cells.
            return new ScratchPadCell(ActiveForm.ScratchPad.NextCell);
        }
 
        public void AddWatch()
        {
            if (FormsetViewModel == null || FormsetViewModel.Inspector == null)
                return;
 
            // SelectedItem must be non-null here.
            FormsetViewModel.Inspector.AddCellWatch(SelectedItem.Id);
        }
 
        public void ReportSeletionChange()
        {
            // Sends a null id when nothing is selected.
            SelectedItemChanged.RaiseEvent(this, new EventArgs<IUniformId>(SelectedItem == null ? null : SelectedItem.Id));
        }
 
        public void OnClosing()
        {
            // Ends the formset, updater, unlock and scratch pad subscriptions for this instance.
            CleanUp(ref _cellUpdateSubscription);
            CleanUp(ref _scratchpadUpdateSubscription);
        }
 
        public IDisposable EditLock(ScratchPadCell cell)
        {
            // The set holds each id once, so disposing either of two locks on the same cell
            // unlocks it.
            _lockedCell.Add(cell.Id);
            return Disposable.Create(() =>
            {
                _lockedCell.Remove(cell.Id);
                // Re-sends the cell so TrackCell applies changes that were skipped while it was
                // locked.
                _unLockedCellUpdater.OnNext(cell.Cell);
            });
        }
    }
}
