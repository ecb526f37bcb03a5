/*
 * Presents an IValueArray as an ITable and passes structural and naming calls to the array. Each
 * element is a thin view that holds only the array and a position. It reads and writes the array
 * live, has no metadata, and never counts as entered, calculated or overridden. Sorting and bulk
 * loading are not supported.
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

namespace Sollavo.Runtime.Calculation.Values.Tables
{
	[DebuggerTypeProxy(typeof(DebugProxyForITable))]
	public sealed class ValueArrayTableAdapter : ITable, IHasInner<IValueArray>
	{
		private readonly IValueArray _dataArray;

		public ValueArrayTableAdapter(IValueArray dataArray)
		{
			_dataArray = dataArray;
		}

		public int NumRows => _dataArray.NumRows;

		public int NumCols => _dataArray.NumCols;

		public void AppendRow(int count)
		{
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
			// Elements are created per call and keep no copy of the value, so a later change to
			// the array shows through an element obtained earlier.
			return new ValueArrayTableElementAdaptor(_dataArray, pos);
		}

		ITableElement IMatrixTable<ITableElement>.this[MatrixPos pos] => new ValueArrayTableElementAdaptor(_dataArray, pos);

		public ITableElement GetElement(int rowIndex, string colName)
		{
			var pos = MatrixPos.Create(rowIndex, _dataArray.FindColumn(colName));
			return new ValueArrayTableElementAdaptor(_dataArray, pos);
		}

		public ITableElement GetElement(int rowIndex, int colIndex)
		{
			var pos = MatrixPos.Create(rowIndex, colIndex);
            return new ValueArrayTableElementAdaptor(_dataArray, pos);
		}

		ITableElement IMatrixTable<ITableElement>.this[int rowIndex, string colName]
		{
			get
			{
			    var pos = MatrixPos.Create(rowIndex, _dataArray.FindColumn(colName));
				return new ValueArrayTableElementAdaptor(_dataArray, pos);
			}
		}

		ITableElement IMatrixTable<ITableElement>.this[int rowIndex, int colIndex]
		{
			get
			{
			    var pos = MatrixPos.Create(rowIndex, colIndex);
				return new ValueArrayTableElementAdaptor(_dataArray, pos);
			}
		}

		public void SetColumnName(int colIndex, string colName)
		{
			_dataArray.SetColumnName(colIndex, colName);
		}

		public bool CanSort => false;

		/// <summary>
		/// Always throws, which matches CanSort being false; callers should check CanSort first.
		/// </summary>
		public IMatrixTableSorter GetSorter()
		{
			throw new NotSupportedException();
		}

		public void BulkLoad(Array data)
		{
			throw new NotSupportedException();
		}

		public IValueArray Inner => _dataArray;

		public class ValueArrayTableElementAdaptor : ITableElement
		{
			private readonly IValueArray _valueArray;
            private readonly MatrixPos _pos;

			public ValueArrayTableElementAdaptor(IValueArray valueArray, MatrixPos pos)
			{
				_valueArray = valueArray;
				_pos = pos;
			}

			public MatrixPos Pos => _pos;

		    public IMetadata Metadata => NullMetadata.Singleton;

		    /// <summary>
		    /// Only Value is backed by the array; the entered and calculated values always read as
		    /// Empty.
		    /// </summary>
		    public RuntimeValue EnteredValue => RuntimeValue.Empty;

		    public RuntimeValue CalculatedValue
			{
				get => RuntimeValue.Empty;
				// Writing a calculated value is rejected outright.
				set => throw new InvalidOperationException();
			}

			public RuntimeValue Value
			{
				// Each read fetches the current item at the stored position and converts it to
				// RuntimeValue; a write stores the value's Variant form at the same position.
				get => (RuntimeValue)_valueArray.GetItem(_pos);
				set => _valueArray.SetItem(_pos, value.AsVariant);
			}

		    public bool IsOverridden => false;

		    public bool IsCalculated => false;

		    public bool HasStaticValue => false;

		    /// <summary>
		    /// There is never an override to clear, so this throws.
		    /// </summary>
		    public void ClearOverride()
			{
				throw new InvalidOperationException();
			}
		}
	}
}
