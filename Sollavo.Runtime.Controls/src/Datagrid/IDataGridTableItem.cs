using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// Interface to provide properties for building detail distributions
	/// </summary>
	public interface IDataGridTableItem
	{
		/// <summary>
		/// Gets the title
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets the sheet name
		/// </summary>
		string SheetName { get; }

		/// <summary>
		/// Gets the cell bound to the array
		/// </summary>
		ICell BindArray { get; }

		/// <summary>
		/// Gets the sheet cell name to add new rows
		/// </summary>
		ICellDataArray AddArrayTable { get; }

		/// <summary>
		/// Gets the cell data array used to delete rows
		/// </summary>
		ICellDataArray DeleteArrayTable { get; }

		/// <summary>
		/// Gets the model cell used to notify the model of a sort action
		/// </summary>
		ICell SortArrayTable { get; }

		/// <summary>
		/// Gets the model cell used to notify the model of the column setup
		/// </summary>
		ICell ArrayColumnInformation { get; }

		/// <summary>
		/// Gets the friendly names of column
		/// </summary>
		IList<System.Tuple<string, string>> FriendlyColumnNames { get; }

		/// <summary>
		/// Returns the FormatRange from referred refExpr, blank if not applicable
		/// </summary>
		string FormatRangeName { get; }

		/// <summary>
		/// Returns the Range of the header text value
		/// </summary>
		string HeaderTextRange { get; }

		/// <summary>
		/// Returns the ColumnWidth of the columns
		/// </summary>
		int ColumnWidth { get; }

		/// <summary>
		/// Returns the whether its ColumnarDisplay or not
		/// </summary>
		bool ColumnarDisplay { get; }
	}
}
