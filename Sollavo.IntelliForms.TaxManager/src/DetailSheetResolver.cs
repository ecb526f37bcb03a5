/*
 * Builds the detail tables behind a sheet view model. DataGridTableReader lists the grid table
 * items, and those whose SheetName equals the sheet's display name are kept. Each kept item
 * becomes a DetailTable: DataGridHeaderResolver supplies the columns, a named format range on a
 * linked sheet supplies the per-column formats and positions, and the bound array supplies the
 * data. GetPaginators calls GetDetails again, so every call rebuilds the tables from scratch.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Sollavo.Core.Layout;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Controls;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Controls.Datagrid.Printing;
using Sollavo.Runtime.Controls.Datagrid.UserLists;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.IntelliForms.TaxManager
{
    [Export(typeof(IDetailSheetResolver))]
    internal class DetailSheetResolver : IDetailSheetResolver
    {
        /// <summary>
        /// Set by MEF property import after construction and read only in CreateDetailColumns, so
        /// it must be composed before GetDetails runs.
        /// </summary>
        [Import(typeof(IDetailGridColumnTotalableResolver))]
        private IDetailGridColumnTotalableResolver TotalableResolver { get; set; }
        private const string DataGrid1Name = "DataGrid1Name";
        /// <summary>
        /// Persisted boolean metadata key given as DataKey to the first matching table of a sheet.
        /// </summary>
        public static readonly MetadataKey DataGrid1MetadataKey = new MetadataKey()
        {
            Name = DataGrid1Name,
            PersistValue = true,
            IntrinsicType = typeof(bool)
        };
        private const string DataGrid2Name = "DataGrid2Name";
        /// <summary>
        /// Given to every matching table after the first, so a third table shares this key with the
        /// second.
        /// </summary>
        public static readonly MetadataKey DataGrid2MetadataKey = new MetadataKey()
        {
            Name = DataGrid2Name,
            PersistValue = true,
            IntrinsicType = typeof(bool)
        };

        /// <summary>
        /// True when at least one grid table item names this sheet; any view model that is not an
        /// IIfSheetViewModel gives false.
        /// </summary>
        public bool CanReplaceFullDetail(ISheetViewModel viewModel)
        {
            if (viewModel is Sollavo.IntelliForms.BaseModels.Interfaces.Forms.IIfSheetViewModel vm)
            {
                using (var reader = new DataGridTableReader(viewModel))
                    return reader.ItemList.FirstOrDefault(i => i.SheetName == vm.ViewInfo.DisplayName) != null;
            }

            return false;
        }

        public IEnumerable<IDetailTable> GetDetails(ISheetViewModel viewModel)
        {
            if (viewModel is Sollavo.IntelliForms.BaseModels.Interfaces.Forms.IIfSheetViewModel vm)
            {
                using (var reader = new DataGridTableReader(viewModel))
                {
                    // ToList runs the query inside the using block, before the reader is disposed.
                    // Index picks the key: with two matching tables, index 0 gets
                    // DataGrid1MetadataKey and index 1 gets DataGrid2MetadataKey.
                    var details = reader.ItemList.Where(table => vm.ViewInfo.DisplayName == table.SheetName)
                        .Select((table, index) => CreateDetailTable(vm, table, index == 0 ? DataGrid1MetadataKey : DataGrid2MetadataKey)).ToList();
                    return details;
                }
            }
            return Enumerable.Empty<IDetailTable>();
        }

        public IEnumerable<IDetailDocumentPaginatorSource> GetPaginators(ISheetViewModel viewModel, System.Windows.Size pageSize)
        {
            var tables = GetDetails(viewModel);
            // Each printable table gets its own paginator over a single-item grid list;
            // SheetViewModel is null when the view model is not a SheetViewModel.
            return tables.Where(t => t.CanPrint)
              .Select(table => new DataGridReportPaginator(new[] {
                  new DetailDataGridViewModel(table) { SheetViewModel = viewModel as SheetViewModel }
              }, true) { Title = table.Title, PageSize = pageSize })
              .ToList();
        }

        public PageCategory GetPageCategory()
        {
            return PageCategory.All;
        }

        /// <summary>
        /// Returns null for non-IIfSheetViewModel input, though GetDetails only calls it after that
        /// check has passed.
        /// </summary>
        private IDetailTable CreateDetailTable(ISheetViewModel viewModel, DataGridTableItem tableItem, MetadataKey key)
        {
            if (viewModel is Sollavo.IntelliForms.BaseModels.Interfaces.Forms.IIfSheetViewModel vm)
            {
                var columns = CreateDetailColumns(viewModel, tableItem);
                var columnCells = CreateColumnCellsForDetail(viewModel, tableItem);
                IList<IColumnDescriptor> flattenedColumns = new List<IColumnDescriptor>();
                // A column with child descriptors (multi-row headers) contributes its children
                // instead of itself, giving one descriptor per format cell.
                foreach (var column in columns)
                {
                    // to account for multi-rows
                    if (column.ColumnDescriptors != null && column.ColumnDescriptors.Any())
                    {
                        flattenedColumns.AddRange(column.ColumnDescriptors);
                    }
                    else
                    {
                        flattenedColumns.Add(column);
                    }
                }

                // Pairs descriptors and format cells by position, so both sequences must share an
                // order; Zip stops at the shorter one, leaving extra columns unformatted. Example:
                // columns A(B1,B2) and C flatten to B1,B2,C and take the first three cells.
                foreach (var col in flattenedColumns.Zip(columnCells, (c, ce) => new { Col = c, Cell = ce }))
                {
                    // Direct cast throws InvalidCastException if a flattened descriptor is not a
                    // DetailColumnDescriptor.
                    var detailColumn = (DetailColumnDescriptor)col.Col;
                    detailColumn.ViewPosId = col.Cell.Item1;
                    detailColumn.ValueFormat = col.Cell.Item2.ValueFormat;
                    detailColumn.CellFormat = col.Cell.Item2.CellFormat;
                }

                return new DetailTable
                {
                    ArrayTable = tableItem.BindArray,
                    AddArrayTable = tableItem.AddArrayTable,
                    DeleteArrayTable = tableItem.DeleteArrayTable,
                    Columns = columns,
                    Data = CreateDetailData(tableItem.BindArray),
                    FriendlyColumnNames = tableItem.FriendlyColumnNames.ToList(),
                    Title = tableItem.Title,
                    DataKey = key,
                    DgTableItem = tableItem
                };
            }

            return default(IDetailTable);
        }

        private static IEnumerable<System.Tuple<ViewPosId, IMatrixCellPresentation>> CreateColumnCellsForDetail(ISheetViewModel viewModel, DataGridTableItem tableItem)
        {
            var presentations = new List<System.Tuple<ViewPosId, IMatrixCellPresentation>>();
            var form = viewModel.FormsetViewModel.ActiveFormView.Form;
            // The format range's indirect reference gives both the sheet that holds the formats
            // and the matrix range to read.
            var formatRangeRef = form.GetNamedReference(tableItem.FormatRangeName);

            // The linked sheet is found by display name and may differ from viewModel; if none
            // matches, the empty list is returned.
            SheetViewModel linkedSheetViewModel = (SheetViewModel)((Sollavo.IntelliForms.BaseModels.UI.Forms.IfSheetViewModel)viewModel).FormsetViewModel.ActiveFormView.GetSheetViews().
                        FirstOrDefault(i => i.ViewInfo.DisplayName == formatRangeRef.IndirectReference.ReferenceUniformId.GetSheetName());

            if (linkedSheetViewModel is SheetViewModel vm)
            {
                var cells = vm.Sheet.Presentation.SpreadsheetCells.ItemsInRange(formatRangeRef.IndirectReference.ReferenceUniformId.GetMatrixRange());
                IMatrixCellPresentation prevCell = null;
                foreach (var cell in cells)
                {
                    // In columnar display, a gap in rows is filled with synthetic cells so
                    // positions stay aligned. Example: previous cell at row 2 and next at row 5
                    // inserts cells for rows 3 and 4, in the previous cell's column, with a
                    // default ViewPosId.
                    if (tableItem.ColumnarDisplay)
                    {
                        if (prevCell != null)
                        {
                            // push row; continue pushing until new row start found
                            while (prevCell.CellPosition.Row != (cell.CellPosition.Row - 1))
                            {
                                var pushCell = new Sollavo.Runtime.Presentation.Standard.MatrixCellPresentation(vm.Sheet.Presentation,
                                    new Core.Matrix.MatrixPos(prevCell.CellPosition.Row + 1, prevCell.CellPosition.Column));
                                var tuple = new System.Tuple<ViewPosId, IMatrixCellPresentation>(default(ViewPosId), pushCell);
                                presentations.Add(tuple);

                                prevCell = pushCell;
                            }
                        }
                    }

                    // Real cells map their position through the detail sheet's view model, not the
                    // linked sheet, and the result becomes the column's ViewPosId.
                    var viewPos = ((SheetViewModel)viewModel).GetViewPosIdFromPresentationPos(cell.CellPosition);
                    presentations.Add(new System.Tuple<ViewPosId, IMatrixCellPresentation>(viewPos, cell));
                    prevCell = cell;
                }
            }

            return presentations;
        }

        private static IDetailViewSource CreateDetailData(ICell cellDataArray)
        {
            var v = cellDataArray.Value.Variant;
            // Only array references, cell data arrays and value arrays become an editable view;
            // any other value leaves the table's Data null.
            if (v.IsArrayRef() || v.IsCellDataArray() || v.IsValueArray())
            {
                ITable data = cellDataArray.Value.AsTable;
                return new EditableDetailCollectionView(data);
            }
            return null;
        }

        /// <summary>
        /// Creates the detail columns. Note that grids can have label columns, actually a column descriptor with no Header, Title, etc.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="tableItem"></param>
        /// <returns></returns>
        private IEnumerable<IColumnDescriptor> CreateDetailColumns(ISheetViewModel viewModel, DataGridTableItem tableItem)
        {
            // The resolver is given TotalableResolver; the top-level columns it returns are typed
            // as DetailColumnDescriptor, which the cast in CreateDetailTable relies on.
            var headerResolver = new DataGridHeaderResolver(tableItem, viewModel, TotalableResolver);
            return headerResolver.ColumnList.AsEnumerable<DetailColumnDescriptor>();
        }
    }
} // namespace Sollavo.IntelliForms.TaxManager
