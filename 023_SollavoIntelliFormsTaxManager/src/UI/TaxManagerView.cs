using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.UI.Forms;
using Sollavo.Runtime.Controls.Datagrid;

namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// The workspace of one open client: the form tabs over the sheet of the active form. It is the
    /// manager that TaxManagerOpener adds to the top level regions; its input bindings are the key
    /// bindings the plugins added to the view model.
    /// </summary>
    public class TaxManagerView : UserControl, ITopLevelManager, INotifyPropertyChanged, IDisposable
    {
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();
        private SheetControlBase _sheetControl;
        private double _zoom;
        private bool _disposed;

        public TaxManagerView(TaxManagerViewModel viewModel, IEnumerable<IDetailSheetResolver> detailSheetResolvers)
        {
            ViewModel = viewModel;
            DetailSheetResolvers = detailSheetResolvers.ToArray();
            DataContext = viewModel;
            _zoom = viewModel.DefaultZoom;

            var formTabs = new TabControl { DisplayMemberPath = "DisplayName" };
            formTabs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Forms"));
            formTabs.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            DockPanel.SetDock(formTabs, Dock.Top);

            var sheetHost = new ContentControl { Focusable = false };
            sheetHost.SetBinding(ContentProperty, new Binding("SheetControl") { Source = this });

            var panel = new DockPanel();
            panel.SetBinding(IsEnabledProperty, new Binding("UiReady"));
            panel.Children.Add(formTabs);
            panel.Children.Add(sheetHost);
            Content = panel;

            _subscriptions.Add(viewModel.FormsetViewModel.ActiveSheetViewChanged.Subscribe(OnActiveSheetViewChanged));
            _subscriptions.Add(viewModel.DetailItemsRefreshRequested.Subscribe(_ => RefreshDetailItems()));
            OnActiveSheetViewChanged(viewModel.FormsetViewModel.ActiveSheetView);

            viewModel.AttachView(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TaxManagerViewModel ViewModel { get; private set; }

        /// <summary>
        /// The resolvers of the detail (data grid) parts of sheets.
        /// </summary>
        public IEnumerable<IDetailSheetResolver> DetailSheetResolvers { get; private set; }

        #region ITopLevelManager

        public string PreferenceTitle => "Tax Manager";

        ITopLevelManagerViewModel ITopLevelManager.ViewModel => ViewModel;

        IEnumerable<InputBinding> ITopLevelManager.InputBindings => ViewModel.CreateInputBindings();

        #endregion

        /// <summary>
        /// The control that shows the active sheet; replaced whenever the active sheet changes.
        /// </summary>
        public SheetControlBase SheetControl
        {
            get { return _sheetControl; }
            private set
            {
                if (ReferenceEquals(_sheetControl, value)) return;
                _sheetControl?.Dispose();
                _sheetControl = value;
                ApplyZoom();
                OnPropertyChanged("SheetControl");
            }
        }

        /// <summary>
        /// The sheets' scale, 1 for actual size; it starts at the Default Forms Zoom Level
        /// preference.
        /// </summary>
        public double Zoom
        {
            get { return _zoom; }
            set
            {
                _zoom = value;
                ApplyZoom();
                OnPropertyChanged("Zoom");
            }
        }

        private void ApplyZoom()
        {
            if (_sheetControl == null) return;
            _sheetControl.Zoom = _zoom;
            _sheetControl.ZoomControl();
        }

        private void OnActiveSheetViewChanged(IIfSheetViewModel sheetViewModel)
        {
            if (sheetViewModel == null)
            {
                SheetControl = null;
                return;
            }

            if (_sheetControl is IfSheetControl sheetControl)
            {
                sheetControl.DataContext = sheetViewModel;
                return;
            }

            SheetControl = new IfSheetControl { DataContext = sheetViewModel };
        }

        private void RefreshDetailItems()
        {
            if (_sheetControl is IfDetailSheetControl detailSheetControl)
            {
                detailSheetControl.RefreshItems();
                return;
            }

            ViewModel.FormsetViewModel.ActiveSheetView?.Refresh(true);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _subscriptions.Dispose();
            SheetControl = null;
        }
    }
}
