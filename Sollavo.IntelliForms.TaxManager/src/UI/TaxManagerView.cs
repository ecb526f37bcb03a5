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
using Sollavo.Infrastructure.Taxes;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.UI.Forms;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Controls.GridControl;
using Sollavo.Runtime.UI.ViewModel.Sheet;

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
        private readonly IfSheetControl _ifSheetControl = new IfSheetControl();
        private readonly SerialDisposable _recordNumberChanged = new SerialDisposable();
        private SheetControlBase _sheetControl;
        private double _zoom;
        private bool _disposed;

        public TaxManagerView(TaxManagerViewModel viewModel, IEnumerable<IDetailSheetResolver> detailSheetResolvers)
        {
            ViewModel = viewModel;
            DetailSheetResolvers = detailSheetResolvers.ToArray();
            DataContext = viewModel;
            _zoom = viewModel.DefaultZoom;

            // The tabs are headers only: the sheet is shown below them, not as a tab's content. A
            // tab's caption is "name:nickname" (008's FormTabNameConverter) and follows a rename.
            var caption = new MultiBinding { Converter = new FormTabNameConverter() };
            caption.Bindings.Add(new Binding("DisplayName"));
            caption.Bindings.Add(new Binding("NickName"));
            var captionText = new FrameworkElementFactory(typeof(TextBlock));
            captionText.SetBinding(TextBlock.TextProperty, caption);
            var formTabs = new TabControl { ItemTemplate = new DataTemplate { VisualTree = captionText }, ContentTemplate = new DataTemplate() };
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
            _subscriptions.Add(_recordNumberChanged);
            // The sheet control exists before the plugins start (InsertTextFieldPlugin and
            // ZoomPlugin hook it) and is kept while detail sheets are shown.
            SheetControl = _ifSheetControl;
            viewModel.AttachView(this);
            OnActiveSheetViewChanged(viewModel.FormsetViewModel.ActiveSheetView);

            // The plugins have filled the context menus' trees now.
            sheetHost.ContextMenu = CreateContextMenu("TaxManagerContextMenu");
            formTabs.ContextMenu = CreateContextMenu("FormTabContextMenu");
        }

        /// <summary>
        /// The plugins' menu tree of that name shown as the shell shows its menu, through 011's
        /// plugin menu resources (the flattener, the style selector and the menu item style it finds).
        /// </summary>
        private ContextMenu CreateContextMenu(string treeName)
        {
            var resources = new ResourceDictionary { Source = new Uri("/Sollavo.IntelliForms.BaseModels;component/src/ui/pluginmenuresources.xaml", UriKind.Relative) };
            var menu = new ContextMenu { ItemContainerStyleSelector = (StyleSelector)resources["MenuItemStyleSelector"] };
            menu.Resources.MergedDictionaries.Add(resources);
            menu.SetBinding(ItemsControl.ItemsSourceProperty,
                new Binding($"MenuItemTree[{treeName}].OrderedChildren") { Source = ViewModel, Converter = (IValueConverter)resources["MenuFlattener"] });
            return menu;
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
        /// The control that shows the active sheet: the kept IfSheetControl, or an IfDetailSheetControl
        /// for a sheet that a detail sheet resolver shows in full.
        /// </summary>
        public SheetControlBase SheetControl
        {
            get { return _sheetControl; }
            private set
            {
                if (ReferenceEquals(_sheetControl, value)) return;
                if (!ReferenceEquals(_sheetControl, _ifSheetControl)) _sheetControl?.Dispose();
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
            // The sheet shown before is deactivated by the control that showed it.
            if (_sheetControl is IfDetailSheetControl detailSheetControl) detailSheetControl.DataContext = null;
            _recordNumberChanged.Disposable = null;

            var resolver = sheetViewModel == null ? null : DetailSheetResolvers.FirstOrDefault(r => r.CanReplaceFullDetail(sheetViewModel));
            if (resolver == null)
            {
                _ifSheetControl.DataContext = sheetViewModel;
                SheetControl = _ifSheetControl;
                return;
            }

            _ifSheetControl.DataContext = null;
            detailSheetControl = new IfDetailSheetControl(new MaxDetailSheetControlViewModel(resolver, (SheetViewModel)sheetViewModel), ViewModel.Preferences);
            detailSheetControl.Update();
            _recordNumberChanged.Disposable = detailSheetControl.RecordNumberChanged.Subscribe(ViewModel.OnRecordNumberChanged);
            detailSheetControl.DataContext = sheetViewModel;
            SheetControl = detailSheetControl;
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
            // SheetControl stays set: the plugins, disposed with the view model after the view,
            // unhook from it.
            if (!ReferenceEquals(_sheetControl, _ifSheetControl)) _sheetControl?.Dispose();
            _ifSheetControl.Dispose();
        }
    }
}
