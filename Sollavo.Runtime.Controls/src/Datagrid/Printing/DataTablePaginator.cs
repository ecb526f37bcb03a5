/*
 * Splits a DataTable into several narrower tables by column width so that each fits across a
 * printed page, then copies every source row into each narrower table. Splitting comes first and
 * builds empty tables paired with their column widths; filling then reads the source rows by
 * column name. The width list is matched to source columns by position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;

namespace Sollavo.Runtime.Controls.Datagrid.Printing
{
	public static class DataTablePaginator
	{
		public static IEnumerable<Tuple<DataTable, IEnumerable<int>>> PaginateIntoTables(DataTable table, Size pageSize, IEnumerable<int> columnWidths)
		{
			var dataTableList = SplitAndCreateDataTableList(table, columnWidths, pageSize);
			FillDataTableList(table, dataTableList);

			return dataTableList;
		}

		private static IEnumerable<Tuple<DataTable, IEnumerable<int>>> SplitAndCreateDataTableList(DataTable table, IEnumerable<int> columnWidths, Size pageSize)
		{
			// A null or empty width list yields no tables, and the fill step then has nothing to
			// do.
			if (columnWidths.IsNullOrEmpty())
				return Enumerable.Empty<Tuple<DataTable, IEnumerable<int>>>();

			var       tablesAndColumns = new List<Tuple<DataTable, IEnumerable<int>>>();
			var       pageWidth        = 0;

			DataTable      newTable               = null;
			List<int>      columnList             = null;
			DataColumn     column                 = null;
			int            columnWidth            = 0;
			// Starts a new page table and a new width list and appends them to the result at once,
			// so columns added later through dataColumnAction land in the latest table.
			Action         newTableColumnStateSet = () =>
			{
				columnList = new List<int>();
				newTable   = new DataTable(table.TableName);
				tablesAndColumns.Add(new Tuple<DataTable, IEnumerable<int>>(newTable, columnList));
			};

			// Copies only the name and data type of the current column into the latest table and
			// records its width alongside.
			Action dataColumnAction = () =>
			{
				newTable.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
				columnList.Add(columnWidth);
			};

			// Entry idx of columnWidths is paired with table.Columns[idx], so the width list must
			// not have more entries than the table has columns.
			for (int idx = 0; idx < columnWidths.Count(); idx++)
			{
				columnWidth = columnWidths.ElementAt(idx);

				//First Iteration, Initialize newTable
				if (newTable == null)
				{
					newTableColumnStateSet.Invoke();
				}

				// A column fits when the running width stays under the page width less 150. With a
				// page width of 800 (limit 650) and widths 300, 300, 100: 300 and 600 fit in the
				// first table, 700 does not, so the third column opens a second table.
				var widthWithColumn = pageWidth + columnWidths.ElementAt(idx);
				//AddColumn if there is still space
				if (widthWithColumn < pageSize.Width - 150)
				{
					column = table.Columns[idx];
					dataColumnAction.Invoke();
					pageWidth = widthWithColumn;
				}
				else
				{
					//Create new DataTable and...
					newTableColumnStateSet.Invoke();
					column = table.Columns[idx];
					dataColumnAction.Invoke();
					// The overflowing column opens the new table, so the running width restarts at
					// that column's width rather than zero.
					pageWidth = columnWidths.ElementAt(idx);
				}
			}

			return tablesAndColumns;
		}

		/// <summary>
		/// The tables are processed through AsParallel; each task writes only to its own new table
		/// and reads the shared source rows.
		/// </summary>
		private static void FillDataTableList(DataTable table, IEnumerable<Tuple<DataTable, IEnumerable<int>>> list)
		{
			// Fill Tables
			list.AsParallel().ForEach(t =>
			                    {
				                    var newTable   = t.Item1;
				                    var columns    = newTable.Columns;

				                    // Every source row is copied, in order, into each split table.
				                    foreach (DataRow row in table.Rows)
				                    {
					                    newTable.Rows.Add(GetValues(row, columns));
				                    }
			                    });
		}

		private static object[] GetValues(DataRow row, DataColumnCollection columns)
		{
			// Values come out in the new table's column order and are looked up by name in the
			// source row.
			return columns.Cast<DataColumn>().Select(column => row[column.ColumnName]).ToArray();
		}
	}
}
