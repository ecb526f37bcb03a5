using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Datagrid.Printing
{
	/// <summary>
	/// Interface to expose the information needed to produce a table in a printed report.
	/// </summary>
	public interface IDataGridReportTable
	{
		/// <summary>
		/// Gets the total for the column with the provided name
		/// </summary>
		/// <returns>A string</returns>
		string GetFormattedTotal(string name);

		/// <summary>
		/// Returns the column descriptor for the provided column name. NOTE: Column Names are the actual model table column names
		/// </summary>
		/// <returns>A IColumnDescriptor</returns>
		IColumnDescriptor GetColumnDescriptor(string columnName);

		/// <summary>
		/// Returns the display name for the provided column
		/// </summary>
		/// <returns>A string</returns>
		string GetDisplayName(string columnName);

		/// <summary>
		/// Get the column name given the display name
		/// </summary>
		string GetColumnName(string displayName);

		/// <summary>
		/// Returns a collection of all of the column names
		/// </summary>
		IEnumerable<string> ColumnNames { get; }
		
		/// <summary>
		/// Gets an enumeration of the column display names
		/// </summary>
		IEnumerable<string> ColumnDisplayNames { get; }

		/// <summary>
		/// Gets an enumeration of the column widths
		/// </summary>
		IEnumerable<int> ColumnWidths { get; }

		/// <summary>
		/// Gets an enumeration of the column descriptors
		/// </summary>
		IEnumerable<IColumnDescriptor> ColumnDescriptors { get; }
	}
}
