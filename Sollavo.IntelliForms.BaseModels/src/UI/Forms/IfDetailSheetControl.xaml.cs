/*
 * Hosts a set of detail data grids, the model's Items, for a form sheet. When the DataContext
 * changes, it detaches from the old sheet view model, attaches deep-link and cell-commit handlers
 * to the new one, and points every grid item at the new sheet if the model's resolver accepts it.
 * Update re-subscribes to each grid item's override and record-number events, and record-number
 * changes are forwarded through one RecordNumberChanged stream. Cell overrides are confirmed by a
 * dialog unless a stored preference hides it. Dispose unhooks the events and disposes the model
 * and child grids.
 */
namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    #region Using
    
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Windows.Media;
    using System.Linq;
    using System.Windows.Threading;
    using Microsoft.Win32;
    using Sollavo.Core;
    using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
    using Sollavo.Metadata;
    using Sollavo.Runtime.Controls.GridControl;
    using Sollavo.Runtime.UniformIds;
    using Sollavo.Runtime.UI.ViewModel;
    using Sollavo.Runtime.UI.ViewModel.Sheet;   
    using Sollavo.Runtime.Controls.Datagrid;
    using Sollavo.Runtime.UI.Views.Interactivity;
    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Runtime.Structure.Forms.Client;
    using Sollavo.Runtime.UI;
    using Sollavo.UI.Wpf;
    using Sollavo.UI.Wpf.UserInput;
    using System.Reactive.Disposables;
    using System.Reactive.Subjects;
    using Sollavo.Runtime.Presentation;
    using Sollavo.Core.Model;

    #endregion
    
    /// <summary>
    /// Interaction logic for IfDetailSheetControl.xaml
    /// </summary>
    public partial class IfDetailSheetControl : SheetControlBase
    {
        /// <summary>
        /// Preference store holding the hide-override-dialog flag, which is read and written when a
        /// cell is overridden.
        /// </summary>
        private readonly IMetadata _preferences;
        private MaxDetailSheetControlViewModel _model;
        /// <summary>
        /// The single outlet behind RecordNumberChanged; it outlives re-subscriptions, so outside
        /// observers stay attached.
        /// </summary>
        private readonly ISubject<IDataGridCellModel> _recordNumberChanged = new Subject<IDataGridCellModel>();
        /// <summary>
        /// Holds one subscription per grid item; created lazily on subscribe, disposed and nulled
        /// on unsubscribe.
        /// </summary>
        private CompositeDisposable _recordNumberChangedDisposable;

        public MaxDetailSheetControlViewModel Model
        {
            get { return this._model; }

            set
            {
                // The handler moves from the old model to the new one, so only the current model
                // can trigger recalculation.
                if (this._model != null) 
                {
                    this._model.PropertyChanged -= OnModelPropertyChanged;
                }
                this._model = value;

                if (this._model != null)
                {
                    this._model.PropertyChanged += OnModelPropertyChanged;
                }
                OnPropertyChanged("Model");
            }
        }

        protected void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when DisableAutoCalculation turns off. For example, a change from true
            // to false runs Model.Update under a wait cursor, while a change to true does nothing.
            if (e.PropertyName != "DisableAutoCalculation")
                return;

            if (this.Model == null || Model.DisableAutoCalculation)
                return;
            
            using (new WaitCursor())
            {
                this.Model.Update();
            }
        }

        public IfDetailSheetControl(MaxDetailSheetControlViewModel model, IMetadata preferences)
        {
            this._preferences = preferences;
            this.Model = model;
            this.DataContextChanged += SheetControl_DataContextChanged;
            this.Unloaded += MaxDetailSheetControl_Unloaded;
            
            this.InitializeComponent();
        }

        /// <summary>
        /// Active-cell positions are reset on each grid item, so a reload does not reuse stale
        /// positions.
        /// </summary>
        void MaxDetailSheetControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this._model == null || this._model.Items == null)
                return;

            this._model.Items.ForEach(vm => vm.ResetActiveCellPosition());
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal always runs; the managed teardown below runs only when disposing is
            // true.
            base.Dispose(disposing);
            if (disposing == false)
            {
                return; 
            }

            this.DataContextChanged -= SheetControl_DataContextChanged;
            
            if (this._model != null)
            {
                this.UnsubscribeFromModelEvents();
                this._model.Dispose();

                // Child grids under DataGridHolder are disposed only when a model was present.
                var children = UIHelper.FindChildren<DetailDataGrid>(DataGridHolder);
                foreach (var child in children)
                {
                    child.Dispose();
                }
            }

            this.ContextMenu = null;
            this.InputBindings.Clear();
            this.CommandBindings.Clear();

            this._model = null;
        }

        public override void FocusSheet()
        {
        }
        
        public override void ZoomControl()
        {
            // Scales around the control's center by Zoom on both axes, and runs again whenever the
            // scroll viewer is resized.
            this.LayoutTransform = new ScaleTransform(this.Zoom, this.Zoom,
                                                      this.ActualWidth / 2,
                                                      this.ActualHeight / 2);
        }

        public override IfSheetViewModel Sheet
        {
            // This control exposes no sheet of its own.
            get { return null; }
        }

        public override Sollavo.Runtime.Structure.Forms.ICell ActiveCell 
        { 
            get; 
            set; 
        }

        public override void AddCustomKeyBinding(KeyBinding addRecordKeybinding)
        {
        }

        /// <summary>
        /// The steps run in order: carry the zoom from the old sheet to the new one, detach and
        /// deactivate the old sheet, then attach and activate the new one. Grid items are rebound
        /// and refreshed only when the resolver can replace the full detail.
        /// </summary>
        private void SheetControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IfSheetViewModel oldSheet = e.OldValue as IfSheetViewModel;
            IfSheetViewModel newSheet = e.NewValue as IfSheetViewModel;

            if (newSheet == null && e.NewValue is IfFormViewModel)
                // When the form changes, set the active sheet
                newSheet = (e.NewValue as IfFormViewModel).ActiveSheetView as IfSheetViewModel;

            if (oldSheet != null && newSheet != null)
            {
                // Example: if the old sheet's zoom bar is at 1.5, the new sheet starts at 1.5.
                newSheet.SetZoomScrollbar(oldSheet.ZoomScrollBar.Value, true);                
            }

            if (oldSheet != null)
            {
                DetachFromSheet(oldSheet);
                oldSheet.IsBeingDeactivated();
            }

            if (newSheet == null)
                return;

            AttachToSheet(ref newSheet);
            newSheet.Activate();

            if (!IsDetailSheetViewModel(newSheet))
                return;

            // Model is not null here, because IsDetailSheetViewModel returns true only when Model
            // and its Resolver exist.
            foreach (var item in Model.Items)
            {
                item.SheetViewModel = newSheet;
                item.RefreshItems();
            }
        }

        private bool IsDetailSheetViewModel(IfSheetViewModel viewModel)
        {
            return Model != null && Model.Resolver != null && Model.Resolver.CanReplaceFullDetail(viewModel);
        }

        /// <summary>
        /// When an override is allowed and the preference hides the dialog, the edit proceeds
        /// silently. Otherwise the dialog is shown and choosing Cancel cancels the edit. The "don't
        /// show again" option is offered only for allowed overrides, and the preference is written
        /// only when that option is visible.
        /// </summary>
        private void DetailDatagridCellOverriding(object sender, CancelEventArgs<ICellPresentation> e)
        {
            var canOverride = e.Item.CanOverride();
            var dontShowOverrideDialog = this._preferences.GetValue<bool>(MetadataKeys.IsOverrideDialogHidden);
            if (canOverride && dontShowOverrideDialog)
                return;
            var overrideVm = new OverrideConfirmationViewModel(false, canOverride);
            if (canOverride)
                overrideVm.DontShowAgainVisible = true;
            var overrideWindow = new OverrideConfirmation(overrideVm);
            overrideWindow.ShowDialog();
            if (overrideVm.SelectedOption == OverrideConfirmationResult.Cancel)
            {
                e.Cancel = true;
            }
            if (overrideVm.DontShowAgainVisible)
                this._preferences.SetValue(MetadataKeys.IsOverrideDialogHidden, overrideVm.DontShowAgain);
        }

        private void AttachToSheet(ref IfSheetViewModel newSheet)
        {
            newSheet.DeepLinkSetActiveCellView += DeepLinkSetActiveCellView;            
            newSheet.CellCommiting += Sheet_CellCommiting;
        }

        private void DetachFromSheet(IfSheetViewModel oldSheet)
        {
            // Runs any pending calculation on the current model before the old sheet's handlers
            // are removed; Model is not null-checked here.
            if (this.Model.DisableAutoCalculation)
                this.Model.Update();

            oldSheet.DeepLinkSetActiveCellView -= DeepLinkSetActiveCellView;
            oldSheet.CellCommiting -= Sheet_CellCommiting;
        }

        void Sheet_CellCommiting(object sender, EventArgs<Sollavo.Runtime.Structure.Forms.ICell> e)
        {
            // Only in customize-masters mode are the grids holding keyboard focus marked as
            // customized.
            if (!this._model.IsInCusomizeMastersMode)
                return;

            var detailDataGrids = UIHelper.FindChildren<DetailDataGrid>(this.DataGridHolder);
            foreach (var detailDataGrid in detailDataGrids)
            {
                if (!detailDataGrid.IsKeyboardFocusWithin)
                    continue;

                detailDataGrid.SetCustomized();
            }
        }

        public void SetInvalid(bool isInvalid)
        {
            // Only grids with keyboard focus inside them are marked.
            var detailDataGrids = UIHelper.FindChildren<DetailDataGrid>(this.DataGridHolder);
            foreach (var detailDataGrid in detailDataGrids)
            {
                if (!detailDataGrid.IsKeyboardFocusWithin)
                    continue;

                detailDataGrid.SetInvalid(isInvalid);
            }
        }

        private void ScrollViewerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ZoomControl();
        }

        private void GridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // These navigation and editing keys are handled by the grids, so every item's sheet
            // handler is told to ignore its next key-down.
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                case Key.Back:
                case Key.Return:
                case Key.Tab:
                case Key.Left:
                case Key.Right:
                    IgnoreKeyDown();
                    break;
            }
        }

        private void IgnoreKeyDown()
        {
            // Only handlers that are ClientAppSheetUiEventHandler instances are told; other
            // handler types are skipped.
            foreach (var eventHandler in this.Model.Items.Select(m => m.SheetViewModel.SheetUiEventHandler).OfType<ClientAppSheetUiEventHandler>())
            {
                eventHandler.IgnoreNextKeyDown();
            }
        }

        private void DeepLinkSetActiveCellView(object sender, DeepLinkSetActiveViewEventArgs<IUniformId> e)
        {
            // Success is reported as soon as a matching grid exists, even when the activation
            // itself is deferred.
            var viewModel = GetViewModel(e);
            if (viewModel != null)
                e.Successful = true;
            else
                return;

            Action action = () => viewModel.DeepLinkSetActiveCellView(e);
            RoutedEventHandler loadAction = null;
            // The handler removes itself, so the deferred activation runs once, queued at
            // ContextIdle after loading.
            loadAction = (s, ef) =>
            {
                this.Loaded -= loadAction;
                Dispatcher.BeginInvoke(action, DispatcherPriority.ContextIdle);
            }; 
            if (!this.IsLoaded)
                this.Loaded += loadAction;
            else
                action(); 
        }

        private DetailDataGridViewModel GetViewModel(DeepLinkSetActiveViewEventArgs<IUniformId> e)
        {
            if (e == null || e.Data == null)
                return null;

            var deepLinkInfo = e.Data.GetDeepLinkInfo();
            var tableName = e.Data.GetDeepLinkInfo().ArrayName;
            var columnName = deepLinkInfo.Column;

            // Returns the first grid item whose table and column hit-tests accept the link's array
            // name and column, or null when none match.
            return this._model.Items.FirstOrDefault(m => m.TableNameHitTest(tableName) && m.ColumnNameHitTest(columnName));
        }

        /// <summary>
        /// Update the control and renew the subscriptions to the model's items.
        /// </summary>
        public void Update()
        {
            // Unsubscribing before subscribing keeps each handler attached only once per item.
            OnPropertyChanged("Model");
            this.UnsubscribeFromModelEvents();
            this.SubscribeToModeEvents();
        }

        /// <summary>
        /// Refresh Ace of the items that have rows
        /// </summary>
        public void RefreshAce()
        {
            foreach (var vm in this._model.Items)
            {
                // Items without rows are skipped.
                if (vm.RowCount > 0)
                    vm.InvokeRestoreAce(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Refresh items of all detail grids
        /// </summary>
        public void RefreshItems()
        {
            foreach (var vm in this._model.Items)
            {
                vm.RefreshItems();
            }
        }

        private void SubscribeToModeEvents()
        {
            if (this.Model == null)
                return;
            foreach (var detailDataGridViewModel in this.Model.Items)
            {
                detailDataGridViewModel.CellOverriding += DetailDatagridCellOverriding;
                detailDataGridViewModel.PropertyChanged += this.m_PropertyChanged;
                if (this._recordNumberChangedDisposable == null)
                    this._recordNumberChangedDisposable = new CompositeDisposable();
                // Each item's record-number stream feeds the shared subject.
                this._recordNumberChangedDisposable.Add(detailDataGridViewModel.RecordNumberChanged.Subscribe(this.OnRecordNumberChanged));
            }
        }

        private void OnRecordNumberChanged(IDataGridCellModel model)
        {
            this._recordNumberChanged.OnNext(model);
        }

        public IObservable<IDataGridCellModel> RecordNumberChanged
        {
            get { return this._recordNumberChanged; }
        }

        private void m_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        
        private void UnsubscribeFromModelEvents()
        {
            if (this.Model == null)
                return;

            foreach (var item in this.Model.Items)
            {
                item.CellOverriding -= DetailDatagridCellOverriding;
                item.PropertyChanged -= this.m_PropertyChanged;
                // The first item's pass disposes the whole composite, which drops the
                // record-number subscriptions of all items at once.
                if (this._recordNumberChangedDisposable != null)
                {
                    this._recordNumberChangedDisposable.Dispose();
                    this._recordNumberChangedDisposable = null;
                }
            }
        }

        /// <summary>
        /// Function to toggle current cell mode between normal & entered as Estimated.
        /// </summary>
        public bool ToggleEstimateCurrentCell()
        {
            // Any stops at the first item that reports a toggle, so items after it are not asked.
            return _model.Items.Any(vm => vm.ToggleCurrentCellAsEstimated());
        }
    }
}
