/*
 * Presents a DataTable of string cells as a detail table for a datagrid. It keeps a list of column
 * descriptors, built from custom user columns, next to the table's own DataColumns. Column and row
 * edits change both the descriptor list and the DataTable, then call Data.Refresh so the
 * EditableDetailCollectionView over a UserListTable picks up the change. RemoveColumn deletes the
 * DataColumn at the same position as the matched descriptor, so the two lists must stay in the
 * same order. Sorting works on the default WPF collection view of the table's DefaultView.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Data;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    public class UserListDatagridTable : IDetailTable
    {
        /// <summary>
        /// Edited in place by every row and column operation, and its TableName serves as both
        /// Title and the initial Name.
        /// </summary>
        private readonly DataTable _table;
        private readonly IDetailGridColumnTotalableResolver _isTotalableResolver;

        public bool CanPrint { get; set; }
        public DataView DataTableView { get; set; }
        public IDetailViewSource Data { get; set; }

        public DataGridTableItem DgTableItem => null;
        public string Title
        {
            get => _table.TableName;
            set => _table.TableName = value;
        }
        public IEnumerable<IColumnDescriptor> Columns { get; set; }
        public List<Tuple<string, string>> FriendlyColumnNames => GetFriendlyNames(_table);
        public string Name { get; set; }

        /// <summary>
        /// Columns starts as the ObservableCollection from GetColumns, which is an IList, so the
        /// IList checks in AddColumn, RemoveColumn and UpdateColumn pass unless the Columns setter
        /// later assigns something that is not a list.
        /// </summary>
        public UserListDatagridTable(DataTable dt, IEnumerable<CustomUserColumn> customColumns, IDetailGridColumnTotalableResolver isTotalableResolver)
        {
            _table = dt;
            _isTotalableResolver = isTotalableResolver;
            CanPrint = true;
            DataTableView = dt.DefaultView;
            // Custom columns that TryGetColDescriptor rejects are skipped, so Columns can hold
            // fewer entries than customColumns.
            var columns = GetColumns(customColumns);
            this.Columns = columns;
            Data = new EditableDetailCollectionView(new UserListTable(_table));
            Name = dt.TableName;
        }


        /// <summary>
        /// Appends the descriptor and a string-typed DataColumn at the end of their lists, so their
        /// positions stay aligned. Cells hold prefixed strings, as UpdateColumn parses them.
        /// </summary>
        public void AddColumn(CustomUserColumn col)
        {
            IColumnDescriptor ncol = null;
            if (UserListManager.TryGetColDescriptor(col, _isTotalableResolver, out ncol) && Columns is IList<IColumnDescriptor> listCols)
            {
                listCols.Add(ncol);
                _table.Columns.Add(ncol.Name, typeof(string));
                Data.Refresh();
            }
        }

        public void RemoveColumn(CustomUserColumn col)
        {
            IColumnDescriptor ncol = null;
            if (UserListManager.TryGetColDescriptor(col, _isTotalableResolver, out ncol) && Columns is IList<IColumnDescriptor> listCols)
            {
                int num = Columns.Count();
                int index = -1;
                for (int i = 0; i < num; i++)
                {
                    // Matches by Id, not by name. Example: descriptor Ids [a, b, c] and a column
                    // with Id b give index 1, so DataColumn 1 is removed as well.
                    if (listCols[i].Id == ncol.Id)
                    {
                        index = i;
                        break;
                    }
                }
                // If no Id matches, nothing is removed.
                if (index < 0) return;
                listCols.RemoveAt(index);
                _table.Columns.RemoveAt(index);
                Data.Refresh();
            }
        }

        /// <summary>
        /// Returns false when no descriptor can be built or no current column has its Id. Otherwise
        /// it returns true, even if nothing changed.
        /// </summary>
        public bool UpdateColumn(CustomUserColumn col, ICustomUserListFormatResolver resolver, IUserListValueConverter converter = null)
        {
            IColumnDescriptor ncol = null;
            IColumnDescriptor currentCol = null;
            if (!UserListManager.TryGetColDescriptor(col, _isTotalableResolver, out ncol) || !(Columns is IList<IColumnDescriptor> listCols))
            {
                return false;
            }
            currentCol = Columns.FirstOrDefault(c => c.Id == ncol.Id); 

            if (currentCol == null) return false;; 

            // Format properties and cell values change only when the format differs and a
            // converter is given. A changed format without a converter leaves both as they were.
            var valueChanged = currentCol.ValueFormat.Format != ncol.ValueFormat.Format;
            if (valueChanged && converter != null)
            {
                //update the format of the col

                currentCol.CellFormat = ncol.CellFormat;
                currentCol.CellFormatStrings = ncol.CellFormatStrings;
                currentCol.CellLockState = ncol.CellLockState;
                currentCol.ViewPosId = ncol.ViewPosId;
                currentCol.ValueFormat = ncol.ValueFormat;
                currentCol.Width = ncol.Width;
                currentCol.IsTotalable = ncol.IsTotalable;

                var rows = _table.Rows.OfType<DataRow>();
                foreach (DataRow row in rows)
                {
                    // Each cell is parsed from its prefixed string and rewritten through the
                    // converter, so stored values follow the new ValueFormat.
                    var val = Variant.ParsePrefixString(row[currentCol.Name] as string);
                    row[currentCol.Name] = converter.ConvertValue(val).AsPrefixedString;
                }
            }

            // Renames only to a non-blank name that differs and is not already taken; otherwise
            // the old name stays while the other updates still apply. The DataColumn is looked up
            // by the old name before the descriptor's name changes, so this order matters.
            if (ncol.Name != currentCol.Name && !string.IsNullOrWhiteSpace(ncol.Name) && !_table.Columns.Contains(ncol.Name))
            {
                _table.Columns[currentCol.Name].ColumnName = ncol.Name;
                currentCol.Name = ncol.Name;
                currentCol.FriendlyName = ncol.Name;
                currentCol.DisplayMember = ncol.DisplayMember;
                currentCol.Headers = ncol.Headers;
            }

            if (ncol.IsLinkedTotalColumn != currentCol.IsLinkedTotalColumn)
            {
                currentCol.IsLinkedTotalColumn = ncol.IsLinkedTotalColumn;
                currentCol.IsTotalable = ncol.IsTotalable;
            }

            Data.Refresh();

            return true;
        }

        #region --DataTable Operations--
        /// <summary>
        /// Each row is added from an empty value array, so its cells take the column defaults. A
        /// single Refresh follows the loop. A numRows of zero or less adds nothing but still
        /// refreshes and returns true.
        /// </summary>
        public bool Add(int numRows = 1)
        {

            for (int i = 0; i < numRows; i++)
            {
                _table.Rows.Add(Array.Empty<object>());
            }
            Data.Refresh();
            return true;
        }

        public bool Delete(DetailRowView rowView)
        {
            if (rowView == null) return false;
            // Treats Index as one more than the DataTable row position: Index 3 deletes row 2.
            // Positions out of range make Delete(int) return false.
            return Delete(rowView.Index - 1);
        }

        public bool CanDelete(DetailRowView rowView) => true;

        public void Dispose()
        {
        }

        public IEnumerable<IColumnDescriptor> FlattenColumns()
            => Columns;
        public bool Delete(int index)
        {
            if (index >= 0 && index < _table.Rows.Count)
            {
                _table.Rows.RemoveAt(index);
                Data.Refresh();
                return true;
            }
            return false;
        }
        public bool Sort(string propertyName, ListSortDirection direction)
        {
            // Each call replaces any earlier sort keys with the new one.
            var view = CollectionViewSource.GetDefaultView(_table.DefaultView);
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(propertyName, direction));
            return true;
        }
        #endregion

        #region private methods

        private IEnumerable<IColumnDescriptor> GetColumns(IEnumerable<CustomUserColumn> columns)
        {
            var cols = new System.Collections.ObjectModel.ObservableCollection<IColumnDescriptor>();
            IColumnDescriptor desc;
            foreach (CustomUserColumn raw in columns)
            {
                if (UserListManager.TryGetColDescriptor(raw, _isTotalableResolver, out desc))
                {
                    cols.Add(desc);
                }
            }
            return cols;
        }


        /// <summary>
        /// Pairs each column name with itself, and builds a new list on each read of
        /// FriendlyColumnNames.
        /// </summary>
        private List<Tuple<string, string>> GetFriendlyNames(DataTable dt)
        {
            var columns = dt.Columns.GetEnumerator();
            var result = new List<Tuple<string, string>>();

            while (columns.MoveNext())
            {
                var columnName = (columns.Current as DataColumn).ColumnName;
                result.Add(new Tuple<string, string>(columnName, columnName));
            }

            return result;
        }
        #endregion

        #region IDetailTable implementation
        public Structure.Forms.ICell ArrayTable { get; }
        public ICellDataArray AddArrayTable { get => null; set { } }

        /// <summary>
        /// The comparer gets the descriptor whose Name equals the sort property, or null when none
        /// does.
        /// </summary>
        public IComparer GetSortComparer(SortDescription sortDescription)
            => new DetailRowViewSortComparer(sortDescription, Columns.FirstOrDefault(c => c.Name == sortDescription.PropertyName));

        /// <summary>
        /// A user list is no array of the form, so there is no data to write a sort back to.
        /// </summary>
        public bool ApplySortData(ITable table, SortDescription sortDescription) => false;
        #endregion
    }
}
