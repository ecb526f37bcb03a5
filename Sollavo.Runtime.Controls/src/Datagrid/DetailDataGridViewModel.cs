/*
 * Exposes a detail table (IDetailTable) as a grid view model. The table's data view is bound as
 * DataRowsCollection, and the add, delete, sort, filter and row-count calls are passed through to
 * the table. Setting SheetViewModel connects the grid to a sheet: it subscribes to the formset's
 * Recalculated stream, reads whether the form's arrDGTable defines a sort, and subscribes to the
 * sheet's BeginEditConfirmation. Disposing clears the sheet, which undoes these subscriptions.
 * After changing data, several paths refresh Table.Data and reassign DataRowsCollection from its
 * DataView so bindings pick up the new rows. For customized masters, a cell's saved value is found
 * through row associations and copied into the destination array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms;
using System.Globalization;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Masters.Customizations;
using System.ComponentModel;
using Sollavo.Runtime.Calculation.Values.Tables;
using System.Collections;
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Formatting;
using System.Reactive.Subjects;
using Sollavo.Core.Model;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Controls.Imports;
using System.Reactive.Linq;

namespace Sollavo.Runtime.Controls.Datagrid
{
    public class DetailDataGridViewModel : DataGridToolbarViewModel
    {
        private DetailCell _selectedDataCell;
        /// <summary>
        /// Subscription token for BeginEditConfirmation, created in AttachToSubjectHost and
        /// disposed in DetachFromSubjectHost.
        /// </summary>
        private IDisposable _tokenBeginEditConfirmation;
        private bool _hasRows;
        private SheetViewModel _sheetViewModel;
        /// <summary>
        /// Subscription to the formset's Recalculated stream; it is replaced each time
        /// SheetViewModel is set.
        /// </summary>
        private IDisposable _recalcToken;
        /// <summary>
        /// True when row 1 of the form's arrDGTable has a non-empty arrDGSort value; SortGrid
        /// copies it into CanApplySort.
        /// </summary>
        private bool _hasArraySort;

        /// <summary>
        /// The option is shown exactly when automatic calculation is disabled.
        /// </summary>
        public override bool ShowDisableAutoCalculation
        {
            get { return DisableAutoCalculation; }
        }

        public bool IsInCusomizeMastersMode { get; set; }

        public string Title { get; set; }

        public ICustomizedMasterRepository CustomizedMastersRepository { get; set; }

        public IEnumerable<DetailRowView> Items
        {
            // Yields only the DetailRowView items of the current view, skipping any other item
            // types.
            get { return DataRowsCollection.OfType<DetailRowView>(); }
        }

        /// <summary>
        /// Walks the whole view on every call; GetRowCount reads Table.Data.Count instead.
        /// </summary>
        public int RowCount {  get { return Items.Count(); } }

        public IEnumerable<IColumnDescriptor> Columns
        {
            get { return Table.Columns; }
        }
        
        /// <summary>
        /// Counts only top-level columns; nested ColumnDescriptors are reached through
        /// FlattenColumns.
        /// </summary>
        public int ColumnCount {  get { return Table.Columns.Count(); } }

        public bool CanPrint
        {
            get { return Table.CanPrint; }
            set
            {
                Table.CanPrint = value;
                NotifyPropertyChanged("CanPrint");
            }
        }

        public bool HasRows
        {
            get
            {
                return _hasRows;
            }

            internal set
            {
                _hasRows = value;
                NotifyPropertyChanged("HasRows");
            }
        }

        public event EventHandler<RecalculatedEventArgs> Refreshed = (s, e) => { };

        public event EventHandler<DeepLinkSetActiveViewEventArgs<IUniformId>> DeepLinkSetActiveCellViews = (s, e) => { };

        public const string PrintBoxColumnName = "arrPrintCheckBox";

        /// <summary>
        /// Reads the parameter table named by the grid's ArrayColumnInformation from the active
        /// form. Each row whose column 3 reads "True" contributes its column 1 name, or its 1-based
        /// row number when the name is empty. For example, row 2 with an empty name and "True" adds
        /// "2".
        /// </summary>
        public ISet<string> GetHiddenColumns()
        {
            var hiddenColumns = new HashSet<string>();
            // With no sheet or no active form view, the returned set is empty.
            if (SheetViewModel != null && SheetViewModel.FormsetViewModel.ActiveFormView != null)
            {
                var parameterTable = SheetViewModel.FormsetViewModel.ActiveFormView.Form.GetTable(Table.DgTableItem.ArrayColumnInformation.GetCellName());
                if (parameterTable != null)
                {
                    for (int i = 1; i <= parameterTable.NumRows; i++)
                    {
                        if (parameterTable.GetElement(i, 3).Value.ToString() != "True")
                        {
                            continue;
                        }
                        var name = parameterTable.GetElement(i, 1).Value.ToString();
                        // Uses the invariant culture so the numeric key does not depend on the
                        // user's locale.
                        var data = name.IsNullOrEmpty() ? i.ToString(CultureInfo.InvariantCulture) : name;
                        hiddenColumns.Add(data);
                    }
                }
            }

            return hiddenColumns;
        }
        
        public bool IsRotated { get; set; }

        public DetailDataGridViewModel(IDetailTable table)
            : base(table)
        {
            Title = Table.Title;
            // Binds the grid to the table's current data view before computing descriptors.
            DataRowsCollection = Table.Data.DataView;
            if (Table.DgTableItem != null)
            {
                IsRotated = Table.DgTableItem.ColumnarDisplay;
            }
            // The override returns without work while Table is null.
            UpdateRowOfDescriptor();
            _hasArraySort = false;
        }

        public void RefreshItems()
        {
            // Refreshes first so the reassigned view reflects the table's latest data.
            Table.Data.Refresh();
            DataRowsCollection = Table.Data.DataView;
        }

        internal override IDataGridCellModel GetCellModel()
        {
            // The lambda reads SheetViewModel each time it is called, so the cell model follows
            // later sheet changes.
            return new DetailSheetCellModel(() => SheetViewModel);
        }

        public override void AddRow(int numRows = 1)
        {
            AddRow(Table.Add, numRows);
        }

        public override void DeleteRow()
        {
            // Acts on the view's current item; a non-DetailRowView item reaches Table.Delete as
            // null.
            DeleteRow(DataRowsCollection.CurrentItem, row => Table.Delete(row as DetailRowView));
        }

        internal Tuple<ListSortDirection, bool> SortGrid(string columnName)
        {
            // Sorting can be written back to the data only when the form defines an array sort.
            CanApplySort = _hasArraySort;
            return SortGrid(columnName, Table.GetSortComparer);
        }

        public override void ApplySortToData()
        {
            // After the sort is written into the data, the view is rebuilt and applying is
            // disabled until the next SortGrid.
            ApplySortToData(SheetViewModel, Table.ApplySortData);
            RefreshItems();
            CanApplySort = false;
        }

        public override int GetRowCount()
        {
            return Table.Data.Count;
        }

        public override void UpdateRowOfDescriptor()
        {
            // Returns without work when no table is set.
            if (Table == null)
                return;
            base.UpdateRowOfDescriptor();
        }

        public override void Filter(string text)
        {
            // Filtering is skipped when the view doesn't support editable-collection operations.
            var collection = DataRowsCollection as IEditableCollectionView;
            if (collection == null)
                return;

            // A collection view rejects a filter change while an add or edit transaction is open,
            // so any pending edit is cancelled and the view rebuilt first.
            if (collection.IsAddingNew || collection.IsEditingItem)
            {
                CancelEdit();
                RefreshItems();
            }

            // Null or empty text shows every row; otherwise each row is tested with MatchText.
            DataRowsCollection.Filter = string.IsNullOrEmpty(text) ? (object o) => true : o => TextFilter(o, text);
        }

        static bool TextFilter(object obj, string text)
        {
            // Items that aren't DetailRowView are hidden whenever a filter text is set.
            var row = obj as DetailRowView;
            if (row == null)
                return false;

            return row.MatchText(text);
        }

        public DetailCell SelectedDetailCell
        {
            get { return _selectedDataCell; }

            set
            {
                _selectedDataCell = value;
                NotifyPropertyChanged("SelectedDetailCell");
                // Also raises a change for DataRowsCollection so the grid rebinds along with the
                // new selection.
                NotifyPropertyChanged("DataRowsCollection");
            }
        }

        public SheetViewModel SheetViewModel
        {
            get { return _sheetViewModel; }

            set
            {
                // Reset here and recomputed below from the new sheet's form.
                _hasArraySort = false;
                // Old subscriptions are dropped before switching sheets so no handler keeps
                // running for a previous sheet.
                if (_recalcToken != null)
                {
                    _recalcToken.Dispose();
                    _recalcToken = null;
                }
                DetachFromSubjectHost();
                _sheetViewModel = value;
                if (_sheetViewModel != null && _sheetViewModel.FormsetViewModel != null && _sheetViewModel.FormsetViewModel.Formset != null)
                {
                    // The recalculation subscription is made only when the sheet has a formset
                    // view with a formset.
                    _recalcToken = _sheetViewModel.FormsetViewModel.Formset.Recalculated.Subscribe(Recalculated);

                    if (ActiveForm != null)
                    {
                        var table = ActiveForm.GetTable("arrDGTable");
                        if (table != null && table.NumRows > 0)
                        {
                            // Only the first row's arrDGSort entry decides whether an array sort
                            // exists.
                            if (table.GetElement(1, "arrDGSort").Value.IsEmpty)
                                _hasArraySort = false;
                            else
                                _hasArraySort = true;
                        }
                    }
                }

                // Safe to call with a null sheet because AttachToSubjectHost checks for it.
                AttachToSubjectHost();
            }
        }

        private void Recalculated(RecalculatedEventArgs recalculatedEventArgs)
        {
            // While rendering is locked, neither the view nor the Refreshed event is updated.
            if (SheetViewModel.LockRender)
                return;

            DataRowsCollection = Table.Data.DataView;
            Refreshed(this, recalculatedEventArgs);
        }

        /// <summary>
        /// Recalculates, then refreshes and rebinds the data, and raises the change explicitly so
        /// bindings reload after an import.
        /// </summary>
        internal void Import()
        {
            Recalculate();
            Table.Data.Refresh();
            DataRowsCollection = Table.Data.DataView;
            NotifyPropertyChanged(nameof(DataRowsCollection));
        }

        public IList<ImportColumn> GetColumnData()
        {
            // Flattened so nested columns can also match friendly names.
            var columns = Table.FlattenColumns().ToList();
            IList<ImportColumn> importColumns= new List<ImportColumn>();
            // Item1 is the display text and Item2 a column name, either the plain name or the name
            // plus "Import". For example, "Qty" or "QtyImport" both match column Qty, and the
            // entry keeps whichever form Item2 used. Output order follows FriendlyColumnNames.
            foreach (var field in Table.FriendlyColumnNames)
            {
                foreach (var col in columns)
                {
                    var importColumnName = col.Name + "Import";
                    if (field.Item2 != col.Name && field.Item2 != importColumnName)
                        continue;
                    importColumns.Add(new ImportColumn()
                    {
                        Name = field.Item2 == importColumnName ? importColumnName : col.Name,
                        Text = field.Item1,
                        Type = GetColumnType(col)
                    });
                }
            }

            return importColumns;
        }
        /// <summary>
        /// Checks in order: checkbox gives bool, then date format DateTime, decimal format decimal,
        /// numeric format double, otherwise string. A format passing both the decimal and numeric
        /// tests maps to decimal. Any exception while reading the format also yields string.
        /// </summary>
        private static Type GetColumnType(IColumnDescriptor col)
        {
            try
            {
                if (col.PresentationTypeHint == CellPresentationType.CheckBox)
                    return typeof(bool);

                var fmt = col.ValueFormat;
                if (fmt.IsDateTime())
                    return typeof(DateTime);

                if (fmt.IsDecimal())
                    return typeof(decimal);

                if (fmt.IsNumeric())
                    return typeof(double);

                return typeof(string);
            }
            catch (Exception)
            {
                return typeof(string);
            }
        }

        public void DeepLinkSetActiveCellView(DeepLinkSetActiveViewEventArgs<IUniformId> e)
        {
            // With no rows, the deep-link event is not raised.
            if (RowCount <= 0)
                return;

            DeepLinkSetActiveCellViews(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            // A repeated call only forwards to the base implementation.
            if (_disposed != true)
            {
                if (disposing)
                {
                    SelectedDetailCell = null;
                    DetachFromSubjectHost();
                    // Setting the sheet to null disposes the recalculation subscription and
                    // detaches from the subject host.
                    SheetViewModel = null;
                    _selectedDataCell = null;
                }

                _disposed = true;
            }

            // Call the base class implementation of Dispose().
            base.Dispose(disposing);
        }

        bool _disposed = false;

        /// <summary>
        /// A numeric RowId is returned as the row index directly. Otherwise the sheet looks the id
        /// up in the value array whose name is given by ArrayName.
        /// </summary>
        public int GetRowIndex(DeepLinkInfo deepLinkInfo)
        {
            int i;
            if (deepLinkInfo != null && int.TryParse(deepLinkInfo.RowId, out i))
            {
                return i;
            }
            var arrayCell = SheetViewModel.ActiveForm.GetCellByName(deepLinkInfo.ArrayName);
            var valueArray = SheetViewModel.GetValueArray(arrayCell);
            return SheetViewModel.GetRowIndex(valueArray, deepLinkInfo.RowId);
        }

        public event EventHandler RestoreAce;

        public void InvokeRestoreAce(EventArgs e) => RestoreAce?.Invoke(this, e);

        public event EventHandler<CancelEventArgs<ICellPresentation>> CellOverriding;

        public void InvokeCellOverriding(CancelEventArgs<ICellPresentation> e) => CellOverriding?.Invoke(this, e);

        /// <summary>
        /// Boolean editors receive true when the value is non-null with non-empty text. Other
        /// editors receive the value's text and then refresh their display.
        /// </summary>
        public void RefreshAce(RuntimeValue aceValue)
        {
            if (ActiveEditControl.IsBooleanModel)
            {
                ActiveEditControl.SetValue(aceValue != null && !string.IsNullOrEmpty(aceValue.ToString()), false);
            }
            else
            {
                ActiveEditControl.SetValue(aceValue.AsString, false);
                ActiveEditControl.RefreshValue();
            }
        }

        /// <summary>
        /// Scans arrDGTable for rows whose arrDGSheet matches this sheet's name, ignoring case; the
        /// last match's arrDGTitle is used. Returns whether that title equals Title, comparing with
        /// an empty title when no row matches.
        /// </summary>
        public bool GridShouldStayVisible()
        {
            var dgTitle = string.Empty;
            var table = SheetViewModel.ActiveForm.GetTable("arrDGTable");
            for (int i = 1; i <= table.NumRows; i++)
            {
                if (table.GetElement(i, "arrDGSheet").Value.ToString().Equals(SheetViewModel.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    dgTitle = table.GetElement(i, "arrDGTitle").Value.ToString();
                }
            }
            return dgTitle.Equals(Title);
        }

        private void BeginEditConfirmation(BeginEditConfirmationEventArgs args)
        {
            // Locked cells stay editable in this grid: editing is allowed and the lock state is
            // ignored.
            if (args.LockState == CellPresentationLockState.Locked)
            {
                args.IsEditAllowed = true;
                args.IgnoreLockedState = true;
            }
        }

        private void AttachToSubjectHost()
        {
            if (_sheetViewModel != null)
            {
                _tokenBeginEditConfirmation = _sheetViewModel.ObservableSubjectHost.BeginEditConfirmation.Subscribe(BeginEditConfirmation);
            }
        }

        private void DetachFromSubjectHost()
        {
            // The token is disposed but not cleared, so a second detach disposes it again.
            if (_tokenBeginEditConfirmation != null)
            {
                _tokenBeginEditConfirmation.Dispose();
            }
        }

        public bool TableNameHitTest(string name)
        {
            return GetArrayName() == name;
        }

        public bool ColumnNameHitTest(string columnName)
        {
            return FlattenColumns(Columns).Any(c => c.Name == columnName);
        }

        public string GetArrayName()
        {
            return Table.ArrayTable.GetArrayName();
        }


        public IEnumerable<IColumnDescriptor> FlattenColumns()
        {
            return FlattenColumns(Columns);
        }

        /// <summary>
        /// Depth-first in pre-order: each column comes before its nested columns. For example, A
        /// with children B and C, followed by D, yields A, B, C, D.
        /// </summary>
        internal static IEnumerable<IColumnDescriptor> FlattenColumns(IEnumerable<IColumnDescriptor> columnDescriptors)
        {
            foreach(var col in columnDescriptors)
            {
                yield return col;
                if (col.ColumnDescriptors != null)
                {
                    foreach (var c in FlattenColumns(col.ColumnDescriptors))
                        yield return c;
                }
            }
        }

        /// <summary>
        /// Starts from the value restored for the cell. In customize-masters mode the cell's
        /// customized flag is cleared and the restored value is kept. Otherwise a saved customized
        /// value, when found, replaces it.
        /// </summary>
        public RuntimeValue GetAceBoxTextValue(DetailRowView detailRowView, string colName)
        {
            var aceValue = detailRowView.RestoreCell(colName);
            if (IsInCusomizeMastersMode)
            {
                GetCellModel().SetIsCustomized(detailRowView.Index, detailRowView.GetColumnIndex(colName), false);
            }
            else
            {
                var colNum = detailRowView.GetColumnIndex(colName);
                var customValue = GetAceValueIfCellHasBeenCustomized(detailRowView.Index, colNum, colName);
                if (customValue != null)
                {
                    aceValue = customValue;
                }
            }
            return aceValue;
        }

        /// <summary>
        /// Follows a chain of lookups: the destination array, the saved form data for the active
        /// form's key, the row association for rowNum, the source array it names, and the source
        /// row with the same RowId. The found value is also written into the destination array as
        /// an entered value. Null is returned when any step finds nothing.
        /// </summary>
        public RuntimeValue GetAceValueIfCellHasBeenCustomized(int rowNum, int colNum, string colName)
        {
            var destinationArray = GetDestinationArray();
            var sourceFormData = CustomizedMastersRepository.Load(SheetViewModel.ActiveForm.FormKey);

            if (destinationArray != null && sourceFormData != null)
            {
                var association = GetAssociatedRow(destinationArray, rowNum);
                var sourceArray = GetSourceArray(sourceFormData, association);

                if (sourceArray != null)
                {
                    var row = GetRowFromSourceArray(sourceArray, association);
                    if (row != 0)
                    {
                        // IndexOf is 0-based and MatrixPos is 1-based. For example, the third
                        // column name gives 2, so column 3 is read.
                        var col = sourceArray.ColumnNames.IndexOf(colName);
                        var variant = sourceArray.GetItem(new MatrixPos(row, col + 1));
                        destinationArray.SetEnteredValue(new MatrixPos(rowNum, colNum), variant);
                        return (RuntimeValue)variant;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search over rows 1..count that stops at the first RowId match; 0 means no match.
        /// </summary>
        private static int GetRowFromSourceArray(DataArray sourceArray, RowAssociation association)
        {
            var row = 0;
            var count = sourceArray.RowAssociations.NumRows;
            for (int i = 1; i <= count; i++)
            {
                if (sourceArray.RowAssociations.AssociatedRow(i).RowId == association.RowId)
                {
                    row = i;
                    break;
                }
            }

            return row;
        }

        private DataArray GetSourceArray(IFormData sourceFormData, RowAssociation association)
        {
            // Without an association or an associated array, there is no source array.
            if (association == null || association.AssociatedArray == null)
                return null;

            var cell = sourceFormData.Cells.GetItem(association.AssociatedArray.Name);
            // Null when the saved form has no such cell or its value isn't a DataArray.
            return cell?.Value.AsObject as DataArray;
        }

        private static RowAssociation GetAssociatedRow(ICellDataArray destinationArray, int index)
        {
            return destinationArray.RowAssociations.AssociatedRow(index);
        }

        private ICellDataArray GetDestinationArray()
        {
            return Table.ArrayTable.Value.CellDataArray();
        }

        protected override bool CanDeleteRowInternal(object row)
        {
            DetailRowView detailRow = row as DetailRowView;
            return detailRow != null && Table.CanDelete(detailRow);
        }

        public void MarkAll()
        {
            SetAllValues(Variant.Unset);
        }

        public void UnmarkAll()
        {
            SetAllValues(Variant.Create(""));
        }

        /// <summary>
        /// Writes the value into the print-mark column of every row whose entered value differs.
        /// Only if at least one row changed does it recalculate, refresh, rebind and notify once;
        /// otherwise nothing else happens.
        /// </summary>
        private void SetAllValues(Variant value)
        {
            ICellDataArray cellDataArray = GetDestinationArray();
            int printColumn = cellDataArray.FindColumn(PrintBoxColumnName);
            int rows = cellDataArray.NumRows;
            bool changed = false;

            for (int index = 1; index <= rows; index++)
            {
                MatrixPos pos = new MatrixPos(index, printColumn);
                if (cellDataArray.ResolveEnteredValue(pos) != value)
                {
                    cellDataArray.SetEnteredValue(pos, value);
                    changed = true;
                }
            }

            if (changed)
            {
                Recalculate();
                Table.Data.Refresh();
                DataRowsCollection = Table.Data.DataView;
                NotifyPropertyChanged(nameof(DataRowsCollection));
            }
        }
    }
}
