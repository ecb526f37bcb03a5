/*
 * Describes a detail table shown in a data grid: its backing cells, column descriptors, view
 * source and friendly names, plus row operations such as adding, deleting, sorting and checking
 * whether a row can be deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// Interface used in implementing a datagrid of a detail table
	/// </summary>
	public interface IDetailTable
	{
		ICell ArrayTable { get; }
		ICellDataArray AddArrayTable { get; set; }
		DataGridTableItem DgTableItem { get; }
		string Title { get; set; }
		bool CanPrint { get; set; }
		IDetailViewSource Data { get; }
		IEnumerable<IColumnDescriptor> Columns { get; }
		List<Tuple<string, string>> FriendlyColumnNames { get; }
		/// <summary>
		/// numRows defaults to 1.
		/// </summary>
		bool Add(int numRows = 1);
		/// <summary>
		/// Rows can be deleted in two ways, by index here or by row view below, where CanDelete
		/// lets callers check a row view first.
		/// </summary>
		bool Delete(int index);
		bool Sort(string descrip, ListSortDirection direction);
		bool ApplySortData( ITable table, SortDescription sortDescription);
		IComparer GetSortComparer(SortDescription sortDescription);
		bool Delete(DetailRowView rowView);
		bool CanDelete(DetailRowView rowView);
		/// <summary>
		/// Dispose is declared on this interface itself, not inherited from IDisposable, so a using
		/// statement can't hold an IDetailTable unless the implementing type also implements
		/// IDisposable.
		/// </summary>
		void Dispose();
		IEnumerable<IColumnDescriptor> FlattenColumns();
	}
}
