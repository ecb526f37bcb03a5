/*
 * IDX reads one element from an array by row and optional column, working through its arguments
 * one visitor at a time. The first argument supplies the array. The arg2 visitor takes the row,
 * and the arg3 visitor (CurryColumn) takes the column, all held in a shared (array, row, column)
 * tuple. If only two arguments are given, Arg2Result fills in column 1 and hands the work to
 * Arg3Result. Negative indices count from the end, and the column name "RowID" returns the row's
 * identifier instead of a cell.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using static Sollavo.Core.FunctionId;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	using static FunctionSupport.Currying.CurryArgument;
	using static FunctionSupport.Currying.CurryResult;
	using static FunctionSupport.Currying.CurryVisitor;
	using static RuntimeRawValueExtensions;
	using static RuntimeValueProxy;

	[FunctionMetadata(IDX)]
	public class RuntimeFunctionIdx
		: CurryArray<Tuple<IValueArray, int, int>>, IRuntimeFunction
	{
		public RuntimeFunctionIdx()
			: base(Assign1Of3, InvalidValue, arg2) { }

		private static Variant Arg2Result(IRuntimeFunctionContext context, Tuple<IValueArray, int, int> state)
		{
			return Arg3Result(context, Tuple.Create(state.Item1, state.Item2, 1));
		}

		private static Variant Arg3Result(IRuntimeFunctionContext context, Tuple<IValueArray, int, int> state)
		{
			var array = state.Item1;
			int row = state.Item2;
			int column = state.Item3;

			// Negative indices count from the end, e.g. row -1 in a 5-row array becomes 5.
			if (row < 0)
			{
				row += array.NumRows + 1;
			}
			if (column < 0)
			{
				column += array.NumCols + 1;
			}
			// This prevents dependency on RowId column.
			if (column == int.MaxValue && row > 0 && row <= array.NumRows)
			{
				var association = array.RowAssociations.AssociatedRow(row);
				// When the row comes from a data array, its row id is looked up by the
				// association's unique id and returned as text. Otherwise the array's own row id
				// is used if it is a non-empty Guid or any set, non-empty, non-error value.
				if (association.AssociatedArray is DataArrayBase dataArray)
				{
					return RuntimeValueProxy.Create(dataArray.GetRowId(association.RowUniqueId).ToString());
				}
				else
				{
					var rowId = array.GetRowId(row);
					var rowIdGuid = rowId.TryAsGuid;
					if ((rowIdGuid.IsSuccess && rowIdGuid.Value != Guid.Empty)
						|| (!rowId.IsUnset && !rowId.IsEmpty && !rowId.IsError()))
					{
						return rowId;
					}
				}
				return RuntimeErrorInvalidValue;
			}

			if (row == 0 || column == 0 || column > array.NumCols)
			{
				return RuntimeErrorInvalidValue;
			}

			var pos = MatrixPos.Create(row, column);
			// A nonzero row or column that still falls outside the array gives StickyEmpty instead
			// of an error.
			if (!array.InBounds(pos))
			{
				return StickyEmpty;
			}
			var result = array.GetItem(pos);
			// Cells may hold references that resolve to further references, so resolution repeats
			// until a plain value remains.
			while (result.ValueType == VariantTypeInfo.Reference)
			{
				result = context.DeepResolveToValue(result);
			}
			if (result.ValueType == VariantTypeInfo.Empty)
			{
				return Variant.StickyEmpty;
			}
			return result;
		}

		/// <summary>
		/// arg3 must be declared before arg2, because static fields initialise in textual order and
		/// arg2 captures arg3 when it is built. With the order reversed, arg2 would hold null.
		/// </summary>
		private static readonly CurryColumn arg3 = new CurryColumn(
			Arg2Result,
			CalculatedReturn<Tuple<IValueArray, int, int>>(Arg3Result));

		private static readonly CurryInt<Tuple<IValueArray, int, int>> arg2 
			= new CurryInt<Tuple<IValueArray, int, int>>(Assign2Of3, Arg2Result, arg3);

		/// <summary>
		/// Turns the column argument into an index. GetResult covers the case with no column
		/// argument by calling Arg2Result. After a column is visited, the next visitor evaluates
		/// Arg3Result.
		/// </summary>
		private class CurryColumn : CurryingVisitorResolvedValue<Tuple<IValueArray, int, int>>
		{
			private readonly ICurryingVisitor<Tuple<IValueArray, int, int>> _nextVisitor;
			private readonly Func<IRuntimeFunctionContext, Tuple<IValueArray, int, int>, Variant> _resultFunc;

			public CurryColumn(
				Func<IRuntimeFunctionContext, Tuple<IValueArray, int, int>, Variant> returnResult,
				ICurryingVisitor<Tuple<IValueArray, int, int>> nextVisitor)
			{
				_nextVisitor = nextVisitor;
				_resultFunc = returnResult;
			}

			public override Variant GetResult(
				IRuntimeFunctionContext context,
				Tuple<IValueArray, int, int> state)
			{
				return _resultFunc(context, state);
			}
			private int GetColumn(IValueArray array, Variant column)
			{
				// This allows manual dependency on the RowID column
				var strColumn = column.TryAsString;
				if (strColumn.IsSuccess
					&& strColumn.Value.EqualsIgnoreCase("RowID"))
				{
					return int.MaxValue;
				}
				bool unused = false;
				int col = array.GetValidColumnIndex(column, true, ref unused);
				// If GetValidColumnIndex sets the flag, the column becomes 0, which Arg3Result
				// reports as invalid value.
				return unused ? 0 : col;
			}

			private CurryState<Tuple<IValueArray, int, int>> CreateState(Tuple<IValueArray, int, int> state, int column)
			{
				CurryState<Tuple<IValueArray, int, int>> result;
				result.State = Tuple.Create(state.Item1, state.Item2, column);
				result.NextVisitor = _nextVisitor;
				return result;
			}

			public override CurryState<Tuple<IValueArray, int, int>> Visit(
				IRuntimeFunctionContext context,
				Tuple<IValueArray, int, int> state,
				string value)
			{
				// Numeric text such as "2" is parsed and addressed as column 2. Other text is
				// looked up as a column name.
				Variant accessor = (int.TryParse(value, out int num) ? Variant.Create(num) : Variant.Create(value));
				return CreateState(state, GetColumn(state.Item1, accessor));
			}

			public override CurryState<Tuple<IValueArray, int, int>> Visit(
				IRuntimeFunctionContext context,
				Tuple<IValueArray, int, int> state,
				double value)
			{
				return CreateState(state, GetColumn(state.Item1, Variant.Create(value)));
			}

			public override CurryState<Tuple<IValueArray, int, int>> Visit(
				IRuntimeFunctionContext context,
				Tuple<IValueArray, int, int> state,
				int value)
			{
				return CreateState(state, GetColumn(state.Item1, Variant.Create(value)));
			}

			public override CurryState<Tuple<IValueArray, int, int>> Visit(
				IRuntimeFunctionContext context,
				Tuple<IValueArray, int, int> state,
				bool value)
			{
				// true addresses column 1, while false gives column 0 and so an invalid value.
				return CreateState(state, GetColumn(state.Item1, value ? 1 : 0));
			}
		}
	}
}
