/*
 * Extension helpers over ITable that find a column position, copy a table into a
 * System.Data.DataTable as text, and stream one column's values; every ITable index used here is
 * 1-based.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.Values.Tables
{
	public static class ITableExtensions
	{
		public static int FindColumn(this ITable table, string column)
		{
			// Gives the 1-based position of the first name equal to column under ordinal,
			// case-sensitive comparison, so a duplicated name resolves to its first occurrence.
			return table.ColumnNames
				.WithIndex(1)
				.FirstOrDefault(p => p.Value == column)
				.Key;
		}

		public static DataTable ToDataTable(this ITable table, string name)
		{
			return table.UpdateDataTable(new DataTable(name));
		}

		public static DataTable UpdateDataTable(this ITable table, DataTable tableToUpdate)
		{
			tableToUpdate.Clear();
			tableToUpdate.Columns.Clear();

			var dataTable = tableToUpdate;
			foreach (var tableColumn in table.ColumnNames.ToArray())
			{
				var n = 1;
				var tableColumn2 = tableColumn;
				// Renames clashing headers, e.g. A, A, A become A, A(2), A(3).
				while (dataTable.Columns.Contains(tableColumn2))
				{
					n += 1;
					tableColumn2 = tableColumn + "(" + n + ")";
				}
				dataTable.Columns.Add(tableColumn2, typeof(string));
			}

			for (var i = 1; i <= table.NumRows; i++)
			{
				var dataRow = dataTable.NewRow();
				for (var j = 1; j <= table.NumCols; j++)
				{
					var element = table.GetElement(i, j);
					dataRow[j - 1] = element.Value.AsString;
				}
				dataTable.Rows.Add(dataRow);
			}
			dataTable.AcceptChanges();
			return dataTable;
		}

		public static IEnumerable<RuntimeValue> SelectColumn(this ITable table, int column = 1)
		{
			for (var i = 1; i <= table.NumRows; i++)
			{
				yield return table.GetElement(i, column).Value;
			}
		}
	}
}
