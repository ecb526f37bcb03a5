/*
 * Adapts an ICellDataArrayBase to ITable by passing every size, row, column and naming call
 * straight to the wrapped array, so changes made through the table land in that array. Element
 * access builds a new TableElementAdapter around the cell fetched at that moment, together with
 * its position. Bulk loading is not supported, and Inner exposes the wrapped array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Diagnostics;
using Sollavo.Runtime.Sort;

namespace Sollavo.Runtime.Calculation.Values.Tables
{
	[DebuggerTypeProxy(typeof(DebugProxyForITable))]
	public sealed class TableAdapter : ITable, IHasInner<ICellDataArrayBase>
	{
		private readonly ICellDataArrayBase _dataArray;

		public TableAdapter(ICellDataArrayBase dataArray)
		{
			_dataArray = dataArray;
		}

		public int NumRows => _dataArray.NumRows;

		public int NumCols => _dataArray.NumCols;

		public void AppendRow(int count)
		{
			// Inserting at NumRows + 1 places the new rows after the last one; for a 5-row array,
			// count 2 adds rows 6 and 7.
			_dataArray.InsertRows(_dataArray.NumRows + 1, count);
		}

		public void DeleteRow(int start, int count)
		{
			_dataArray.DeleteRows(start, count);
		}

		public void InsertRow(int start, int count)
		{
			_dataArray.InsertRows(start, count);
		}

		public void AppendCol(int count)
		{
			_dataArray.InsertColumns(_dataArray.NumCols + 1, count);
		}

		public void DeleteCol(int start, int count)
		{
			_dataArray.DeleteColumns(start, count);
		}

		public void InsertCol(int start, int count)
		{
			_dataArray.InsertColumns(start, count);
		}

		public IEnumerable<string> ColumnNames => _dataArray.ColumnNames;

		public ITableElement GetElement(MatrixPos pos)
		{
			return new TableElementAdapter(_dataArray.GetItem(pos), pos);
		}

		/// <summary>
		/// The explicit interface indexers repeat the public GetElement logic.
		/// </summary>
		ITableElement IMatrixTable<ITableElement>.this[MatrixPos pos] => new TableElementAdapter(_dataArray.GetItem(pos), pos);

		public ITableElement GetElement(int rowIndex, string colName)
		{
			// The column name is turned into an index first, then handled like the numeric
			// overload.
			var pos = MatrixPos.Create(rowIndex, _dataArray.FindColumn(colName));
			return new TableElementAdapter(_dataArray.GetItem(pos), pos);
		}

		public ITableElement GetElement(int rowIndex, int colIndex)
		{
			var pos = MatrixPos.Create(rowIndex, colIndex);
            return new TableElementAdapter(_dataArray.GetItem(pos), pos);            
		}

		ITableElement IMatrixTable<ITableElement>.this[int rowIndex, string colName]
		{
			get
			{
			    var pos = MatrixPos.Create(rowIndex, _dataArray.FindColumn(colName));
				return new TableElementAdapter(_dataArray.GetItem(pos), pos);
			}
		}

		ITableElement IMatrixTable<ITableElement>.this[int rowIndex, int colIndex]
		{
			get
			{
			    var pos = MatrixPos.Create(rowIndex, colIndex);
				return new TableElementAdapter(_dataArray.GetItem(pos), pos);
			}
		}

		public void SetColumnName(int colIndex, string colName)
		{
			_dataArray.SetColumnName(colIndex, colName);
		}

		public bool CanSort => false;

        public IMatrixTableSorter GetSorter()
		{
            // A new sorter over the wrapped array is made on each call.
            return new DataArraySorter(_dataArray);
		}

        public void BulkLoad(Array data)
		{
			// Any call throws, whatever array is passed.
			throw new NotSupportedException();
		}

		public ICellDataArrayBase Inner => _dataArray;
	}
}
