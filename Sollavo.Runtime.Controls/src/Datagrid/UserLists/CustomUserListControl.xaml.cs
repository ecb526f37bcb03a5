/*
 * Code-behind for a grid that edits a user list bound to a UserListDataGridViewModel. When that
 * model becomes the DataContext, the control subscribes to its refresh and width events and builds
 * one template column per descriptor of the model's table. It then adds a frozen read-only index
 * column at position 0, and totalsBar mirrors each step. Left, Right, Tab and Enter are turned
 * into cell navigation. Toolbar events drive import, CSV export and totals refresh or
 * cancellation. Dispose clears the DataContext first, which unsubscribes, and then disposes the
 * model.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Sollavo.Runtime.Controls.Imports;
using Sollavo.Runtime.Controls.Imports.DataGridImport.UI;
using Sollavo.Runtime.Controls.Imports.DataGridImport.ViewModels;
using Sollavo.UI.Wpf.DataGrid;
using Sollavo.UI.Wpf.RichEdit;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    public partial class CustomUserListControl : UserControl, IDisposable
    {
        /// <summary>
        /// This is captured once, after InitializeComponent, so each column rebuild sets the frozen
        /// count relative to the XAML value instead of adding to it again.
        /// </summary>
        private readonly int _originalFrozenColumnCount;
        private UserListDataGridViewModel _model;
        private RichEditDataGridUiEventHandler _richUiEventHandler;
        public bool FocusOnLoad { get; set; }
        public bool StrechLastColumn { get; set; }

        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };

        public CustomUserListControl()
        {
            DataContextChanged += CustomUserListControl_DataContextChanged;
            _richUiEventHandler = new RichEditDataGridUiEventHandler();
            InitializeComponent();
            _originalFrozenColumnCount = dataGrid.FrozenColumnCount;
            dataGrid.PreviewKeyDown += DgPreviewKeyDown;
            dataGrid.CurrentCellChanged += delegate
            {
                totalsBar.RefreshTotals();
            };
            // This runs on Loaded so that flags set by the host before loading take effect, and so
            // that ActualWidth values exist for the stretch calculation.
            Loaded += delegate
            {
                if (StrechLastColumn)
                {
                    StretchLastColumnToFillTheGrid();
                }
                if (FocusOnLoad)
                {
                    Keyboard.Focus(tbListName);
                    tbListName.SelectAll();
                }
            };
        }

        private void CustomUserListControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is UserListDataGridViewModel)
            {
                _model = DataContext as UserListDataGridViewModel;
                _model.ColumnRefreshRequested += _model_ColumnRefreshRequested;
                _model.ColumnWidthPersistanceRequested += _model_ColumnWidthPersistanceRequested;
                AddColumns();
            }
            else if (DataContext == null && _model != null)
            {
                _model.ColumnRefreshRequested -= _model_ColumnRefreshRequested;
                _model.ColumnWidthPersistanceRequested -= _model_ColumnWidthPersistanceRequested;
            }
        }

        private void _model_ColumnWidthPersistanceRequested(object sender, EventArgs e)
        {
            PersistColumnWidths();
        }

        private void _model_ColumnRefreshRequested(object sender, EventArgs e)
        {
            // The converter's cached rules are dropped before the columns are rebuilt.
            var converter = Resources["MultiValueColumnConverter"] as DetailDataGridColumnMultiValueConverter;
            if (converter != null)
            {
                converter.ClearRuleCache();
            }
            AddColumns();
        }

        public void AddColumns()
        {
            // Columns are cleared first, so repeated calls rebuild the grid rather than append to
            // it. The index column is inserted last and the frozen count is raised by one, so it
            // stays frozen beside the original frozen columns. For example, a XAML value of 1
            // becomes 2: the index column plus the first data column.
            dataGrid.Columns.Clear();

            var columns = GetAllDataGridColumnDescriptors();

            columns.ForEach(c =>
            {
                // Header holds the descriptor object itself, which lets PersistColumnWidths
                // recover the descriptor from each column.
                var col = new DetailDataGridTemplateColumn(_model)
                {
                    Header = c,
                    HeaderTemplate = FindResource("SimpleMultiRowHeaderTemplate") as DataTemplate,
                    ColumnName = c.Name,
                    CellEditingTemplate = FindResource("AceBoxCellEditingTemplate") as DataTemplate,
                    CellTemplate = FindResource("AceBoxCellTemplate") as DataTemplate,
                    Width = c.Width,
                    CanUserReorder = false,
                    CanUserResize = true,
                    CanUserSort = true
                };
                dataGrid.Columns.Add(col);
            });

            dataGrid.FrozenColumnCount = _originalFrozenColumnCount;

            totalsBar.AddColumns(columns);

            var indexCol = new DataGridTextColumn
            {
                Binding = new Binding("Index"),
				IsReadOnly = true
            };

            dataGrid.Columns.Insert(0, indexCol);
            // This mirrors the index column inserted at position 0 so that the totals stay aligned
            // with the grid columns.
            totalsBar.AddIndexColumn();
            dataGrid.FrozenColumnCount = _originalFrozenColumnCount + 1;
            totalsBar.RefreshTotals();
        }

        /// <summary>
        /// A table column that has descriptors is replaced by those descriptors, and otherwise the
        /// column itself is used. For example, table columns A (none) and B (B1, B2) yield A, B1,
        /// B2.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IColumnDescriptor> GetAllDataGridColumnDescriptors()
        {
            var columns = new System.Collections.Generic.List<IColumnDescriptor>();
            foreach (var c in _model.Table.Columns)
            {
                if (c.ColumnDescriptors.Count() > 0)
                {
                    columns.AddRange(c.ColumnDescriptors);
                }
                else
                {
                    columns.Add(c);
                }
            }
            return columns;
        }

        public void Refresh()
        {
            // The pending edit is committed and any remaining edit is cancelled, because WPF does
            // not allow Items.Refresh while an edit transaction is open. Editing is then requested
            // again.
            dataGrid.CommitEdit();
            dataGrid.CancelEdit();
            dataGrid.Items.Refresh();
            dataGrid.TryBeginEdit();
            totalsBar.RefreshTotals();
        }

        public void HandleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void DgValueSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _model.UpdateRowOfDescriptor();
        }

        private void DataGridToolbarControl_ScrollIntoViewRequestedEvent(object sender, EventArgs e)
        {
            dataGrid.ScrollIntoView(dataGrid.SelectedItem);
        }

        private void DataGridToolbarControl_ImportRequestedEvent(object sender, EventArgs e)
        {
            // The definition is taken from the active form and the model's column data, with an
            // empty array name.
            var importDefinition = new ImportDefinition
            {
                Form = _model.SheetViewModel.FormsetViewModel.ActiveFormView.Form,
                ArrayName = string.Empty,
                Columns = _model.GetColumnData()
            };

            var info = new ApplyDetailTableImportData(_model.Table, importDefinition.Form);

            try
            {
                // Model data refresh is blocked while the modal dialog is open, and the finally
                // block unblocks it even if the dialog throws.
                _model.BlockDataRefresh(true);

                var viewModel = new ImportDataGridDataViewModel(
                    _model.SheetViewModel.FormsetViewModel.Formset,
                    importDefinition,
                    info,
                    _model.ListName);

                var window = new ImportDataGridDataDialog(viewModel)
                {
                    Owner = System.Windows.Application.Current.MainWindow
                };

                window.ShowDialog();
                // The wait cursor is set after the dialog closes so that it covers Import and the
                // totals refresh, and it is cleared at the end.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            }

            finally
            {
                _model.BlockDataRefresh(false);
            }

            _model.Import();
            totalsBar.RefreshTotals();

            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private void DataGridToolbarControl_ExportRequestedEvent(object sender, EventArgs e)
        {
            // Without a model or table, export does nothing.
            if (_model == null || _model.Table == null)
            {
                return;
            }

            Sollavo.Runtime.Controls.Exports.DataGridExport.DetailTableCsvExporter.Export(_model.Table, System.Windows.Application.Current.MainWindow);
        }

        private void toolbar_OnCollectionChanging(object sender, EventArgs e)
        {
            // Pending totals work is cancelled while the collection changes, and
            // toolbar_OnCollectionChanged recalculates afterwards.
            totalsBar.CancelTotalsRefresh();
        }

        private void toolbar_OnCollectionChanged(object sender, EventArgs e)
        {
            totalsBar.RefreshTotals();
        }

        private void DgPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The rich-edit handler decides first whether the grid may handle the key. In the
            // index column, the key is always processed.
            bool shouldProcessKey =
                _richUiEventHandler.PreviewKeyDown(sender as ExtendedDataGridControl, _model, e);

            if (dataGrid.CurrentColumn != null &&
                dataGrid.CurrentColumn.SortMemberPath == "Index")
            {
                // this is an editable User List grid row index column, 
                // no custom action is needed on PreviewKeyDown event. 
                // return the base event implementation.
                shouldProcessKey = true;
            }

            if (!shouldProcessKey)
            {
                return;
            }

            try
            {
                switch (e.Key)
                {
                    case Key.Left:
                        MoveDgCells(FocusNavigationDirection.Previous);
                        e.Handled = true;
                        break;

                    case Key.Tab:
                        // Only Shift alone means backwards: Ctrl+Shift+Tab compares unequal to
                        // Shift and moves to the next cell.
                        if (Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            MoveDgCells(FocusNavigationDirection.Previous);
                            e.Handled = true;
                        }
                        else
                        {
                            MoveDgCells(FocusNavigationDirection.Next);
                            e.Handled = true;
                        }
                        break;

                    // Marking these keys as handled suppresses the grid's default movement, such
                    // as Enter moving down a row. All other keys pass through untouched.
                    case Key.Return:
                        MoveDgCells(FocusNavigationDirection.Next);
                        e.Handled = true;
                        break;

                    case Key.Right:
                        MoveDgCells(FocusNavigationDirection.Next);
                        e.Handled = true;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        private void MoveDgCells(FocusNavigationDirection direction)
        {
            // The current cell is reset to the selected row in the column found by the current
            // column's DisplayIndex, and then the move happens from there. This needs a current
            // column: without one, the access throws and the caller's catch absorbs it.
            dataGrid.CurrentCell = new DataGridCellInfo(
                dataGrid.SelectedItem,
                dataGrid.Columns[dataGrid.CurrentCell.Column.DisplayIndex]);

            dataGrid.NavigateDirection(direction);
        }

        public void PersistColumnWidths()
        {
            if (dataGrid.Columns == null) { return; }
                
            foreach (DataGridColumn c in dataGrid.Columns)
            {
                var dc = c.Header as DetailColumnDescriptor;
                if (dc != null)
                {
                    // DisplayValue is truncated, so 120.7 is stored as 120. The index column's
                    // header is not a descriptor, so it is skipped.
                    dc.Width = (int)c.Width.DisplayValue;
                }
            }
        }

        private void StretchLastColumnToFillTheGrid()
        {
            if (dataGrid.Columns.Count <= 0) { return; }

            var columnsWidth = dataGrid.Columns.Sum(c => c.ActualWidth);
            // The last column becomes 1* only when the columns' actual widths sum to less than the
            // grid's width, so it takes up the remaining space. For example, with a grid of 800
            // and columns of 600, the last column is stretched.
            if (dataGrid.ActualWidth > columnsWidth)
            {
                dataGrid.Columns[dataGrid.Columns.Count - 1].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }

        public void Dispose()
        {
            // The DataContext is cleared first, so the change handler detaches the model's events
            // before the model is disposed.
            DataContext = null;
            if (_model != null)
            {
                _model.Dispose();
                _model = null;
            }
        }

        private void ToolBar_OnFindFilterChanged(object sender, EventArgs e)
        {
            // Any queued refresh is cancelled before a new one starts, so totals reflect the
            // latest filter.
            totalsBar.CancelTotalsRefresh();
            totalsBar.RefreshTotals();
        }
    }
}
