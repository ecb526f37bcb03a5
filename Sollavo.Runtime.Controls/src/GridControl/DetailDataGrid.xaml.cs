using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Controls.Datagrid.Printing;
using Sollavo.Runtime.Controls.Imports;
using Sollavo.Runtime.Controls.Imports.DataGridImport.UI;
using Sollavo.Runtime.Controls.Imports.DataGridImport.ViewModels;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UniformIds;
using Sollavo.UI.Wpf.DataGrid;
using Sollavo.UI.Wpf.RichEdit;

namespace Sollavo.Runtime.Controls.GridControl
{
    /// <summary>
    /// One detail grid of a detail sheet: the title, the toolbar, the grid of the table's rows and
    /// the totals under it. Its data context is the grid's DetailDataGridViewModel; the grid shows
    /// the view model's rows and passes sorting, deep links, Ace restores and the cell marks
    /// (customized, invalid) on to it.
    /// </summary>
    public partial class DetailDataGrid : UserControl, IDisposable
    {
        private readonly int _originalFrozenColumnCount;
        private readonly RichEditDataGridUiEventHandler _richUiEventHandler;
        private DetailDataGridViewModel _model;

        public DetailDataGrid()
        {
            DataContextChanged += DetailDataGrid_DataContextChanged;
            _richUiEventHandler = new RichEditDataGridUiEventHandler();
            InitializeComponent();
            _originalFrozenColumnCount = dataGrid.FrozenColumnCount;
            dataGrid.PreviewKeyDown += DgPreviewKeyDown;
            dataGrid.CurrentCellChanged += DgCurrentCellChanged;
        }

        public DetailDataGridViewModel Model
        {
            get { return _model; }
        }

        private void DetailDataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DetachFromModel();

            _model = DataContext as DetailDataGridViewModel;
            if (_model == null)
                return;

            _model.Refreshed += Model_Refreshed;
            _model.DeepLinkSetActiveCellViews += Model_DeepLinkSetActiveCellViews;
            _model.RestoreAce += Model_RestoreAce;
            AddColumns();
        }

        private void DetachFromModel()
        {
            if (_model == null)
                return;

            _model.Refreshed -= Model_Refreshed;
            _model.DeepLinkSetActiveCellViews -= Model_DeepLinkSetActiveCellViews;
            _model.RestoreAce -= Model_RestoreAce;
            _model = null;
        }

        /// <summary>
        /// Rebuilds the grid and totals bar in step: one template column per shown descriptor (a
        /// column the form's parameter table marks hidden, by name or by its 1-based position, is
        /// left out), then a read-only Index column at position 0.
        /// </summary>
        public void AddColumns()
        {
            dataGrid.Columns.Clear();

            var hiddenColumns = _model.GetHiddenColumns();
            var columns = DataGridReportTable.GetColumns(_model)
                .Where((c, i) => !hiddenColumns.Contains(c.Name ?? string.Empty)
                                 && !hiddenColumns.Contains((i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture)))
                .ToList();

            foreach (var c in columns)
            {
                var col = new DetailDataGridTemplateColumn(_model)
                {
                    Header = c,
                    HeaderTemplate = FindResource("SimpleMultiRowHeaderTemplate") as DataTemplate,
                    ColumnName = c.Name,
                    CellEditingTemplate = FindResource("AceBoxCellEditingTemplate") as DataTemplate,
                    CellTemplate = FindResource("AceBoxCellTemplate") as DataTemplate,
                    CanUserReorder = false,
                    CanUserResize = true,
                    CanUserSort = !string.IsNullOrEmpty(c.Name)
                };
                if (c.Width > 0)
                    col.Width = c.Width;
                dataGrid.Columns.Add(col);
            }

            totalsBar.AddColumns(columns);

            var indexCol = new DataGridTextColumn
            {
                Binding = new System.Windows.Data.Binding("Index"),
                IsReadOnly = true
            };

            dataGrid.Columns.Insert(0, indexCol);
            totalsBar.AddIndexColumn();
            dataGrid.FrozenColumnCount = _originalFrozenColumnCount + 1;
            totalsBar.RefreshTotals();
        }

        /// <summary>
        /// Ends any open edit (WPF refuses Items.Refresh during one) and shows the rows again.
        /// </summary>
        public void Refresh()
        {
            dataGrid.CommitEdit();
            dataGrid.CancelEdit();
            dataGrid.Items.Refresh();
            totalsBar.RefreshTotals();
        }

        /// <summary>
        /// Marks the current cell as changed in a customized master (customize-masters mode).
        /// </summary>
        public void SetCustomized()
        {
            var cell = GetCurrentCell();
            if (cell == null || _model == null)
                return;

            _model.SetIsCustomized(cell.Row.Index, cell.Row.GetColumnIndex(cell.ColumnName), true);
        }

        /// <summary>
        /// Marks the current cell valid or invalid in the cell metadata; its overridden state is
        /// kept.
        /// </summary>
        public void SetInvalid(bool isInvalid)
        {
            var cell = GetCurrentCell();
            if (cell == null || _model == null)
                return;

            _model.UpdateCellMetadata(cell.Row.Index,
                                      cell.Row.GetColumnIndex(cell.ColumnName),
                                      isInvalid,
                                      cell.Row.IsCellOverriden(cell.ColumnName));
        }

        /// <summary>
        /// The grid's current cell as a row and column name, or null when the current cell is not a
        /// named detail column of a row.
        /// </summary>
        private DetailCell GetCurrentCell()
        {
            var row = dataGrid.CurrentCell.Item as DetailRowView;
            var column = dataGrid.CurrentCell.Column as DetailDataGridTemplateColumn;
            if (row == null || column == null || string.IsNullOrEmpty(column.ColumnName))
                return null;

            return new DetailCell(row, column.ColumnName);
        }

        private void DgCurrentCellChanged(object sender, EventArgs e)
        {
            totalsBar.RefreshTotals();

            if (_model == null)
                return;

            var cell = GetCurrentCell();
            _model.SelectedDetailCell = cell;
            // The grid's row is the record the sheet shows.
            if (cell != null && cell.Row.IsValidIndex)
                _model.SetRecordNumber(cell.Row.Index);
        }

        private void DgValueSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _model?.UpdateRowOfDescriptor();
        }

        private void DgSorting(object sender, DataGridSortingEventArgs e)
        {
            var column = e.Column as DetailDataGridTemplateColumn;
            if (_model == null || column == null)
                return;

            // The view model sorts the view with the table's comparer; the grid only shows the
            // direction.
            e.Handled = true;
            var result = _model.SortGrid(column.ColumnName);
            foreach (var c in dataGrid.Columns)
            {
                if (c != column)
                    c.SortDirection = null;
            }
            column.SortDirection = result.Item2 ? result.Item1 : (System.ComponentModel.ListSortDirection?)null;
        }

        private void Model_Refreshed(object sender, RecalculatedEventArgs e)
        {
            Refresh();
        }

        private void Model_RestoreAce(object sender, EventArgs e)
        {
            var cell = GetCurrentCell();
            if (cell == null || _model.ActiveEditControl == null)
                return;

            _model.RefreshAce(_model.GetAceBoxTextValue(cell.Row, cell.ColumnName));
        }

        /// <summary>
        /// Shows the cell a deep link names: its row (by row id or number) in the column of the
        /// link, scrolled into view and focused.
        /// </summary>
        private void Model_DeepLinkSetActiveCellViews(object sender, DeepLinkSetActiveViewEventArgs<IUniformId> e)
        {
            if (_model == null || e == null || e.Data == null)
                return;

            var deepLinkInfo = e.Data.GetDeepLinkInfo();
            var rowIndex = _model.GetRowIndex(deepLinkInfo);
            var row = dataGrid.Items.OfType<DetailRowView>().FirstOrDefault(r => r.Index == rowIndex);
            var column = dataGrid.Columns.OfType<DetailDataGridTemplateColumn>().FirstOrDefault(c => c.ColumnName == deepLinkInfo.Column);
            if (row == null || column == null)
                return;

            dataGrid.SelectedItem = row;
            dataGrid.CurrentCell = new DataGridCellInfo(row, column);
            dataGrid.ScrollIntoView(row, column);
            Dispatcher.BeginInvoke((Action)(() => dataGrid.Focus()), DispatcherPriority.Input);
        }

        private void DataGridToolbarControl_ScrollIntoViewRequestedEvent(object sender, EventArgs e)
        {
            if (dataGrid.SelectedItem != null)
                dataGrid.ScrollIntoView(dataGrid.SelectedItem);
        }

        private void DataGridToolbarControl_ImportRequestedEvent(object sender, EventArgs e)
        {
            if (_model == null || _model.SheetViewModel == null)
                return;

            var importDefinition = new ImportDefinition
            {
                Form = _model.SheetViewModel.FormsetViewModel.ActiveFormView.Form,
                ArrayName = _model.GetArrayName(),
                Columns = _model.GetColumnData()
            };

            var info = new ApplyDetailTableImportData(_model.Table, importDefinition.Form);
            var viewModel = new ImportDataGridDataViewModel(
                _model.SheetViewModel.FormsetViewModel.Formset,
                importDefinition,
                info,
                _model.Title);

            var window = new ImportDataGridDataDialog(viewModel)
            {
                Owner = Application.Current.MainWindow
            };
            window.ShowDialog();

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _model.Import();
                totalsBar.RefreshTotals();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void DataGridToolbarControl_ExportRequestedEvent(object sender, EventArgs e)
        {
            if (_model == null || _model.Table == null)
                return;

            Sollavo.Runtime.Controls.Exports.DataGridExport.DetailTableCsvExporter.Export(_model.Table, Application.Current.MainWindow);
        }

        private void toolbar_OnCollectionChanging(object sender, EventArgs e)
        {
            totalsBar.CancelTotalsRefresh();
        }

        private void toolbar_OnCollectionChanged(object sender, EventArgs e)
        {
            totalsBar.RefreshTotals();
        }

        private void ToolBar_OnFindFilterChanged(object sender, EventArgs e)
        {
            totalsBar.CancelTotalsRefresh();
            totalsBar.RefreshTotals();
        }

        /// <summary>
        /// Left, Right, Tab and Return move between the cells of the grid, unless the control
        /// being edited keeps the key (RichEditDataGridUiEventHandler).
        /// </summary>
        private void DgPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_richUiEventHandler.PreviewKeyDown(sender as ExtendedDataGridControl, _model, e))
                return;

            if (dataGrid.CurrentCell.Column == null || dataGrid.SelectedItem == null)
                return;

            switch (e.Key)
            {
                case Key.Left:
                    MoveDgCells(FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;

                case Key.Tab:
                    MoveDgCells(Keyboard.Modifiers == ModifierKeys.Shift ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next);
                    e.Handled = true;
                    break;

                case Key.Return:
                case Key.Right:
                    MoveDgCells(FocusNavigationDirection.Next);
                    e.Handled = true;
                    break;
            }
        }

        private void MoveDgCells(FocusNavigationDirection direction)
        {
            dataGrid.CurrentCell = new DataGridCellInfo(
                dataGrid.SelectedItem,
                dataGrid.Columns[dataGrid.CurrentCell.Column.DisplayIndex]);

            dataGrid.NavigateDirection(direction);
        }

        /// <summary>
        /// Lets the grid go of its view model; the view model belongs to the sheet control's
        /// MaxDetailSheetControlViewModel, which disposes it.
        /// </summary>
        public void Dispose()
        {
            dataGrid.PreviewKeyDown -= DgPreviewKeyDown;
            dataGrid.CurrentCellChanged -= DgCurrentCellChanged;
            DataContext = null;
        }
    }
}
