using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// The detail table of a data grid defined by a row of the form's arrDGTable: the grid shows
	/// the bound array (ArrayTable); the Add button adds rows to the add array and the Delete button
	/// removes them from the delete array, each falling back to the bound array when the form names
	/// none. Data is the rows view over the bound array; it is rebuilt after every change.
	/// </summary>
	public class DetailTable : IDetailTable
	{
		public DetailTable()
		{
			CanPrint = true;
			Columns = Enumerable.Empty<IColumnDescriptor>();
			FriendlyColumnNames = new List<Tuple<string, string>>();
		}

		public ICell ArrayTable { get; set; }

		public ICellDataArray AddArrayTable { get; set; }

		public ICellDataArray DeleteArrayTable { get; set; }

		public DataGridTableItem DgTableItem { get; set; }

		public string Title { get; set; }

		public bool CanPrint { get; set; }

		public IDetailViewSource Data { get; set; }

		public IEnumerable<IColumnDescriptor> Columns { get; set; }

		public List<Tuple<string, string>> FriendlyColumnNames { get; set; }

		/// <summary>
		/// The metadata key under which the grid keeps its own state (DataGrid1/DataGrid2).
		/// </summary>
		public MetadataKey DataKey { get; set; }

		private ITable BoundTable
		{
			get { return ArrayTable == null ? null : ArrayTable.Value.AsTable; }
		}

		/// <summary>
		/// Appends the rows at the end of the add array (or the bound array).
		/// </summary>
		public bool Add(int numRows = 1)
		{
			if (numRows < 1)
				return false;

			if (AddArrayTable != null)
			{
				AddArrayTable.InsertRows(AddArrayTable.NumRows + 1, numRows);
			}
			else
			{
				var table = BoundTable;
				if (table == null)
					return false;
				table.AppendRow(numRows);
			}

			RefreshData();
			return true;
		}

		/// <summary>
		/// Deletes the row at the 0-based index from the delete array (or the bound array).
		/// </summary>
		public bool Delete(int index)
		{
			if (index < 0)
				return false;

			if (DeleteArrayTable != null)
			{
				if (index >= DeleteArrayTable.NumRows)
					return false;
				DeleteArrayTable.DeleteRows(index + 1);
			}
			else
			{
				var table = BoundTable;
				if (table == null || index >= table.NumRows)
					return false;
				table.DeleteRow(index + 1);
			}

			RefreshData();
			return true;
		}

		/// <summary>
		/// The row view's Index is 1-based.
		/// </summary>
		public bool Delete(DetailRowView rowView)
		{
			if (rowView == null)
				return false;
			return Delete(rowView.Index - 1);
		}

		public bool CanDelete(DetailRowView rowView)
		{
			if (rowView == null || !rowView.IsValidIndex)
				return false;

			if (DeleteArrayTable != null)
				return rowView.Index <= DeleteArrayTable.NumRows;

			return BoundTable != null;
		}

		/// <summary>
		/// Sorts the bound array itself on the column and shows the new order.
		/// </summary>
		public bool Sort(string descrip, ListSortDirection direction)
		{
			if (!ApplySortData(BoundTable, new SortDescription(descrip, direction)))
				return false;

			RefreshData();
			return true;
		}

		/// <summary>
		/// Writes the sort into the table's data; false when the table cannot be sorted or has no
		/// such column.
		/// </summary>
		public bool ApplySortData(ITable table, SortDescription sortDescription)
		{
			if (table == null || !table.CanSort)
				return false;

			var columnIndex = table.ColumnNames.ToList().IndexOf(sortDescription.PropertyName);
			if (columnIndex < 0)
				return false;

			var direction = sortDescription.Direction == ListSortDirection.Ascending
				? TableSortDirection.Ascending
				: TableSortDirection.Descending;
			table.GetSorter().Sort(new ColumnDescriptor(columnIndex, sortDescription.PropertyName), direction);
			return true;
		}

		public IComparer GetSortComparer(SortDescription sortDescription)
		{
			return new DetailRowViewSortComparer(sortDescription, FlattenColumns().FirstOrDefault(c => c.Name == sortDescription.PropertyName));
		}

		/// <summary>
		/// Walks depth-first, yielding each parent before its children.
		/// </summary>
		public IEnumerable<IColumnDescriptor> FlattenColumns()
		{
			return DetailDataGridViewModel.FlattenColumns(Columns);
		}

		private void RefreshData()
		{
			if (Data != null)
				Data.Refresh();
		}

		public void Dispose()
		{
			Data = null;
			DgTableItem = null;
		}
	}
}
