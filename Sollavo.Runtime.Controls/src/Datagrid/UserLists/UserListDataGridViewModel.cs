/*
 * View model for a user-list datagrid. It wraps an IDetailTable and exposes the list name and save
 * state, row add, delete and filter, and column changes that it forwards to UserListDatagridTable.
 * DataRowsCollection mirrors the table's collection view and is reassigned whenever the
 * EditableDetailCollectionView raises CollectionChanged, except while BlockDataRefresh(true) is in
 * effect. Each column operation raises ColumnWidthPersistanceRequested before the table change and
 * ColumnRefreshRequested after it. Dispose unhooks the handler and drops the table and sheet
 * references.
 */
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Controls.Imports;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    public class UserListDataGridViewModel : DataGridToolbarViewModel
    {
        private IDetailTable _table;
        private string _title;
        private bool _blockRefreshData;

        #region data properties
        public string ListName
        {
            get => _table.Title;
            set
            {
                // The name is stored as the table's Title, which is the DataTable's TableName for
                // a user table. IsSaveEnabled is notified too because it derives from the name.
                _table.Title = UseAllCaps ? value.ToUpperInvariant() : value;
                NotifyPropertyChanged(nameof(ListName));
                NotifyPropertyChanged(nameof(IsSaveEnabled));
            }
        }

        public bool IsSaveEnabled => !string.IsNullOrWhiteSpace(ListName);
        /// <summary>
        /// Non-null exactly when saving is disabled, that is when the list name is blank.
        /// </summary>
        public string Error => IsSaveEnabled ? null : "The List Name Must Not Be Empty.";

        public string Title
        {
            get => _title;
            // A null or blank title falls back to "Itemized List".
            set => _title = string.IsNullOrWhiteSpace(value) ? "Itemized List" : value;
        }

        public bool CanPrint
        {
            set => _table.CanPrint = value;
            get => _table.CanPrint;
        }

        public int ColumnCount => _table.Columns.Count();

        public SheetViewModel SheetViewModel { get; set; }

        /// <summary>
        /// Null when the wrapped table is some other IDetailTable.
        /// </summary>
        public UserListDatagridTable UserTable => _table as UserListDatagridTable;


        public override bool CanUpdateCellMetadata => false;
        #endregion
        
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event EventHandler ColumnRefreshRequested = (a, b) => { };
        public event EventHandler ColumnWidthPersistanceRequested = new EventHandler((a, b) => { });

        //Field to keep track of dispose status
        private bool _disposed =false;

        public UserListDataGridViewModel(IDetailTable table, bool useAllCaps = false, SheetViewModel model = null)
            : base(table)
        {
            _table = table;
            SheetViewModel = model;
            UseAllCaps = useAllCaps;
            // The view model starts out showing the table's current view and then follows its
            // CollectionChanged events.
            DataRowsCollection = table.Data.DataView;
            (table.Data as EditableDetailCollectionView).CollectionChanged += UserListDataGridViewModel_CollectionChanged;
            UpdateRowOfDescriptor();
        }
        

        private void UserListDataGridViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While refresh is blocked, collection changes leave DataRowsCollection as it is.
            if(!_blockRefreshData)
                DataRowsCollection = Table.Data.DataView;          
        }

        public override void AddRow(int numRows = 1)
        {
            AddRow(_table.Add, numRows);
        }

        public override void DeleteRow()
        {
            // Deletes the current item of the rows' default view. A current item that is not a
            // DetailRowView reaches Delete as null, which returns false.
            DeleteRow(CollectionViewSource.GetDefaultView(DataRowsCollection).CurrentItem, obj => _table.Delete(obj as DetailRowView));
        }


        public override int GetRowCount()
            => _table.Data.Count;


        public override void Filter(string text)
        {
            // Empty text shows every row. Otherwise only DetailRowView items whose MatchText
            // succeeds stay visible.
            DataRowsCollection.Filter = string.IsNullOrEmpty(text)
                ? (o => true)
                : (new Predicate<object>(o => TextFilter(o, text)));
        }

        private bool TextFilter(object item, string text)
        {
            var row = item as DetailRowView;
            if (row == null) return false;

            return row.MatchText(text);
        }

        internal override IDataGridCellModel GetCellModel() => new DetailSheetCellModel(() => SheetViewModel);

        //Refresh the datatable
        internal void Import()
        {
            (Table.Data).Refresh();
            // Reassigns explicitly, so Import updates the grid even while BlockDataRefresh(true)
            // is in effect.
            DataRowsCollection = Table.Data.DataView;
        }

        /// <summary>
        /// Load Data is being called back and force. so set/reset the refresh event to avoid messing things up
        /// </summary>
        internal void BlockDataRefresh(bool blockRefresh)
        {
            // While true, CollectionChanged no longer reassigns DataRowsCollection; Import still
            // does.
            _blockRefreshData = blockRefresh;
        }
        #region import helpers
        public IList<ImportColumn> GetColumnData()
        {
            // Pairs each friendly name with columns whose name equals it, or equals the name plus
            // "Import". Example: the pair ("QtyImport", "QtyImport") and column Qty give Name
            // "QtyImport", Text "QtyImport", and a Type taken from Qty's format. The friendly list
            // is built from the DataTable's columns.
            var returnList = Table.FlattenColumns();
            IList<ImportColumn> ret = new List<ImportColumn>();
            foreach (var item in Table.FriendlyColumnNames)
            {
                foreach (var col in returnList)
                {
                    var importName = $"{col.Name}Import";

                    if (item.Item2 == col.Name || item.Item2 == importName)
                    {
                        ret.Add(new ImportColumn()
                        {
                            Name = item.Item2 == importName ? importName : col.Name,
                            Text = item.Item1,
                            Type = GetCellType(returnList, col.Name)
                        });
                    }
                }
            }
            return ret;
        }

        private static Type GetCellType(IEnumerable<IColumnDescriptor> returnList, string p)
        {
            // Takes the format of the first descriptor with that name, or null when none matches.
            return returnList.Where(col => col.Name.Equals(p)).Select(col => ToVariant(col.ValueFormat)).FirstOrDefault();
        }

        public static Type ToVariant(Calculation.Formatting.ValueFormat fmt)
        {
            // Checks run in order, date-time first, then decimal, then numeric, so the first match
            // wins. Any exception yields string.
            try
            {
                if (fmt.IsDateTime())
                    return typeof(DateTime);
                if (fmt.IsDecimal())
                    return typeof(decimal);
                if (fmt.IsNumeric())
                    return typeof(double);
                return typeof(string);
            }
            catch (Exception)
            { return typeof(string); }
        }

        #endregion


        public void AddColumn(CustomUserColumn col, IDetailGridColumnTotalableResolver resolver)
        {
            // The width-persistence event is raised before the table changes and the refresh event
            // after, so handlers see the old and then the new layout.
            ColumnWidthPersistanceRequested(this, new EventArgs());
            UserTable.AddColumn(col);
            ColumnRefreshRequested(this, new EventArgs());
        }
        public void DeleteColumn(CustomUserColumn col)
        {
            ColumnWidthPersistanceRequested(this, new EventArgs());
            UserTable.RemoveColumn(col);
            ColumnRefreshRequested(this, new EventArgs());
        }

        public void UpdateColumn(CustomUserColumn col, IDetailGridColumnTotalableResolver resolver, ICustomUserListFormatResolver formatResolver, IUserListValueConverter valueConverter = null)
        {
            ColumnWidthPersistanceRequested(this, new EventArgs());
            UserTable.UpdateColumn(col, formatResolver, valueConverter);
            ColumnRefreshRequested(this, new EventArgs());
        }
        public bool HasAnyEnteredData()
        {
            try
            {
                if (_table == null || _table.Data == null || !(_table.Data is EditableDetailCollectionView))
                    return false;

                // True when any row has a non-blank value in columns 1 through ColumnCount,
                // indexed one-based in this loop. A missing table or data, or data of another
                // type, gives false.
                return (_table.Data as EditableDetailCollectionView).DetailRows.Any( dr =>
                {
                    for (int i = 1; i <= ColumnCount; ++i)
                    {
                        if (!string.IsNullOrWhiteSpace((dr.GetValue(dr.Index, i)).Value.AsString))
                        {
                            return true;
                        }
                    }
                    return false;
                });
            }
            catch (Exception)
            {
                // Default to return true
            }
            // Any exception in the check falls through to true, so failure counts as data being
            // present.
            return true;
        }

        /// <summary>
        /// dispose unmanaged resource - base class may not get called
        /// https://docs.microsoft.com/en-us/dotnet/api/system.idisposable?redirectedfrom=MSDN&view=netframework-4.8
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The guard keeps cleanup from running twice, while base.Dispose is still called on
            // every call.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    if (_table.Data is EditableDetailCollectionView tableData)
                    {
                        // Unhooks the handler so the collection view no longer calls back into
                        // this disposed view model.
                        tableData.CollectionChanged -= UserListDataGridViewModel_CollectionChanged;
                    }
                }

                #region --Dispose unmanaged resources --

                // Dropping these references after unhooking means later use of _table-based
                // members fails.
                _table = null;
                SheetViewModel = null;
               
                #endregion


                // Note disposing has been done.
                _disposed = true;
            }

            // Call base class implementation
            base.Dispose(disposing);
        }
    }
}
