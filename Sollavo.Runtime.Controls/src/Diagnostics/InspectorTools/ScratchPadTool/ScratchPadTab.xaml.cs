/*
 * Code-behind for a scratch pad tab whose toolbar command handlers act on a view model that is
 * also the tab's DataContext. Dialogs are modal and owned by the inspector window, and each
 * toolbar action runs inside a usage metric scope that is disposed once the action, including any
 * dialog, finishes. List selection events are forwarded to the view model.
 */
using System.Windows;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.UI.Wpf.UI;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.Core;

// ReSharper disable once CheckNamespace
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.ScratchPadTool
{
    /// <summary>
    /// Interaction logic for ScratchPadTab.xaml
    /// </summary>
    public partial class ScratchPadTab
    {
        /// <summary>
        /// Static fields, so they can be referenced without a tab instance.
        /// </summary>
        public static RoutedCommand AddNewVariableCommand = new RoutedCommand();
        public static RoutedCommand EditVariableCommand = new RoutedCommand();
        public static RoutedCommand DeleteVariableCommand = new RoutedCommand();
        public static RoutedCommand AddWatchCommand = new RoutedCommand();
        private readonly FormsetDataInspectorWindow _dataInspector;
        private readonly ScratchPadViewModel _vm;

        public ScratchPadTab(ScratchPadViewModel vm, FormsetDataInspectorWindow dataInspector)
        {
            _dataInspector = dataInspector;
            // DataContext is set before InitializeComponent, so bindings in the markup resolve
            // against the view model as it loads.
            DataContext = _vm = vm;

            InitializeComponent();
        }

        private void RequiresSelection(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any command bound to this handler stays disabled while nothing is selected.
            e.CanExecute = _vm.SelectedItem != null;
        }

        private void AddNewVariable(object sender, ExecutedRoutedEventArgs e)
        {
            using (new MenuUsageMetric("Toolbar - Add New Variable", "Scratch Pad"))
            {
                // The dialog edits a fresh cell from the view model for the active form;
                // ShowDialog blocks until it closes.
                new CellEditView(new CellEditViewModel(_vm.ActiveForm,
                    _vm.GetNewScratchpadCell()))
                { Owner = _dataInspector }.ShowDialog();
            }
        }

        private void DeleteVariable(object sender, ExecutedRoutedEventArgs e)
        {
            using (new MenuUsageMetric("Toolbar - Delete Variable", "Scratch Pad"))
            {
                var message = $"Are you sure you want to delete the variable {_vm.SelectedItem.DisplayId}";
                if (SimpleMessage.ShowDialog(_dataInspector, "Delete Varible", message,
                        SollavoDialogIcons.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // Deletion runs only on Yes; No or closing the dialog leaves the variable in
                    // place.
                    _vm.DeleteSelectedItem();
                }
            }
        }

        private void EditVariable(object sender, ExecutedRoutedEventArgs e)
        {
            using (new MenuUsageMetric("Toolbar - Edit Variable", "Scratch Pad"))
            {
                // The edit lock on the selected item is held for the whole modal dialog and
                // released when it closes.
                using (_vm.EditLock(_vm.SelectedItem))
                    new CellEditView(new CellEditViewModel(_vm.ActiveForm, _vm.SelectedItem))
                    { Owner = _dataInspector }.ShowDialog();
            }
        }

        private void AddWatch(object sender, ExecutedRoutedEventArgs e)
        {
            using (new MenuUsageMetric("Toolbar - Add Watch", "Scratch Pad"))
            {
                _vm.AddWatch();
            }
        }

        private void SelectionUpdated(object sender, SelectionChangedEventArgs e)
        {
            _vm.ReportSeletionChange();
        }

        private void ItemClicked(object sender, MouseButtonEventArgs e)
        {
            // Clicking an already selected item raises no SelectionChanged, so this handler
            // reports the selection again.
            if (sender is ListViewItem item && item.IsSelected)
            {
                _vm.ReportSeletionChange();
            }
        }
    }
}
