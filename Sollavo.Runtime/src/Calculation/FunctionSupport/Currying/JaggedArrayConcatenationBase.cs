/*
 * Presents several source arrays side by side as one derived array. Each stack entry is either a
 * whole array (ColumnNumber 0) or a single 1-based column of one. The height is the tallest
 * source's row count. Range, the per-column source map and the column names are computed on first
 * use and cached. Each output column is then served from its mapped source array and column.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
	public abstract class JaggedArrayConcatenationBase : DerivedArrayBase
	{
		private readonly PersistentStack<ArrayOrColumn> _sourceData;
		private Tuple<IValueArray, int>[] _columnInfo;
		private string[] _columnNames;
		private MatrixRange _range;
		protected JaggedArrayConcatenationBase(PersistentStack<ArrayOrColumn> sourceData)
			=> _sourceData = sourceData;

		public override long Version
			=> _sourceData.IsNullOrEmpty() ? 0 : _sourceData.Sum(x => x.Array.Version);

		public override bool ArrayEquals(IValueArray other)
		{
			if (other is not JaggedArrayConcatenationBase otherJac)
			{
				return false;
			}
			// Equal only when both stacks have the same length and each pair of entries, walked
			// from the top, has ArrayEquals source arrays.
			if (_sourceData.Count != otherJac._sourceData.Count)
			{
				return false;
			}
			var enumerator = _sourceData.GetEnumerator();
			var otherEnumerator = otherJac._sourceData.GetEnumerator();
			while (enumerator.MoveNext() && otherEnumerator.MoveNext())
			{
				var func = enumerator.Current.Array;
				var otherFunc = otherEnumerator.Current.Array;
				if (!func.ArrayEquals(otherFunc))
				{
					return false;
				}
			}
			return true;
		}
		public override bool UsesArrayRefs
		{
			get
			{
				foreach(var x in _sourceData)
				{
					if(x.Array.UsesArrayRefs)
					{
						return true;
					}
				}
				return false;
			}
		}
		protected new string[] ProtectedColumnNames
		{
			get
			{
				if (_columnNames == null)
				{
					InitColumnNames();
				}
				return _columnNames;
			}
		}
		protected Tuple<IValueArray, int>[] ColumnInfo
		{
			get
			{
				if (_columnInfo == null)
				{
					InitColumns();
				}
				return _columnInfo;
			}
		}
		public override IList<string> ColumnNames => ProtectedColumnNames;
		/// <summary>
		/// The cached range is computed on first access, while its end cell is still invalid.
		/// </summary>
		public override MatrixRange Range { get { var pos = _range.Cell2; if (pos.Invalid) { InitRange(); } return _range; } }
		public override IEnumerable<Variant> Items => ItemsInRange(Range);
		/// <summary>
		/// The range always starts at (1,1), so its end row and column are the row and column
		/// counts.
		/// </summary>
		public override int NumRows => Range.Row2;
		public override int NumCols => Range.Column2;
		/// <summary>
		/// Taken from the source array behind the first output column.
		/// </summary>
		public override IRowAssociations RowAssociations => ColumnInfo[0].Item1.RowAssociations;

		private void InitColumnNames()
		{
			// Reading Range first computes _range, so the loop below can read _range directly.
			_columnNames = new string[Range.NumCols];
			for (int i = 0; i < _range.NumCols; i++)
			{
				var columnInfo = ColumnInfo[i];
				// The stored column number is 1-based, hence the minus one when indexing the
				// source's names.
				_columnNames[i] = columnInfo.Item1.ColumnNames[columnInfo.Item2-1];
			}
		}
		public override int FindColumn(string name)
		{
			var columnNames = ProtectedColumnNames;
			// Reading ProtectedColumnNames first makes sure _range is filled before the loop reads
			// it.
			for (int i = 0; i < _range.NumCols; i++)
			{
				if (columnNames[i].EqualsIgnoreCase(name))
				{
					// The match is case-insensitive and returns a 1-based column number, or 0 when
					// no name matches.
					return i+1;
				}
			}
			return 0;
		}
		public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
			=> subRange.Cells.Select(GetItem);

		public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
		{
			// Positions whose item is null are dropped from the sequence.
			return Range.Cells.Select((MatrixPos pos) => ItemWithMatrixPos.Create(pos, GetItem(pos))).Where((IItemWithMatrixPos<Variant> ipo) => ipo.Item != null);
		}
		public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
		{
			return subRange.Cells.Select((MatrixPos pos) => ItemWithMatrixPos.Create(pos, GetItem(pos))).Where((IItemWithMatrixPos<Variant> ipo) => ipo.Item != null);
		}
		private void InitRange()
		{
			// Example: a stack of column 2 of a 4-row array on top of a whole 3x3 array gives 4
			// rows and 1+3=4 columns; an empty stack gives a range of (1,1,-1,0).
			var maxRows = -1;
			var cols = 0;
			for (var stack = _sourceData; stack.NotEmpty; stack = stack.Pop())
			{
				var arr = stack.Value.Array;
				var rows = arr.NumRows;
				if (maxRows < 0 || maxRows < rows)
				{
					maxRows = rows;
				}
				if (stack.Value.ColumnNumber == 0)
				{
					cols += arr.NumCols;
				}
				else
				{
					cols++;
				}
			}
			_range = new MatrixRange(1, 1, maxRows, cols);
		}
		private void InitColumns()
		{
			var cols = Range.Column2;
			_columnInfo = new Tuple<IValueArray, int>[cols];
			// Filling runs from the last column backwards because the stack is read from its top,
			// so the top entry becomes the rightmost column and the first-pushed entry the
			// leftmost.
			var col = cols - 1;
			for (var stack = _sourceData; stack.NotEmpty; stack = stack.Pop())
			{
				var arr = stack.Value.Array;
				var copyCol = stack.Value.ColumnNumber;
				if (copyCol == 0)
				{
					var arrCols = arr.NumCols;
					while (arrCols > 0)
					{
						// A whole array fills its columns right to left, ending with its column 1.
						_columnInfo[col--] = Tuple.Create(arr, arrCols--);
					}
				}
				else
				{
					_columnInfo[col--] = Tuple.Create(arr, copyCol);
				}
			}
		}
	}
}
