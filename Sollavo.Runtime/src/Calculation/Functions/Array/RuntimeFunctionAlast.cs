/*
 * Takes the trailing items of a one-dimensional array. The CurryArray base takes the array as
 * argument 1 of 2, and the shared Arg2Visitor takes the integer count. ReturnResult returns a view
 * of the last count columns of a single-row array, or the last count rows of a single-column
 * array. VisitSpecial turns an unset argument into a sticky empty value.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//ALAST(array, rows) - Returns a horizontal array composed of columns from the last row given by rows in array.
	//https://support.office.com/en-gb/article/alast-function-02af2662-15ab-4568-87f4-57ad7f8351d3
	[FunctionMetadata(415)]
	public class RuntimeFunctionAlast : CurryArray<Tuple<IValueArray, int>>, IRuntimeFunction
	{
		/// <summary>
		/// Static, so one second-argument stage is shared by all instances; each call carries its
		/// own array and count in the tuple.
		/// </summary>
		private static readonly ICurryingVisitor<Tuple<IValueArray, int>> Arg2Visitor =
			new CurryInt<Tuple<IValueArray, int>>(CurryArgument.Assign2Of2, ReturnResult,
				CurryVisitor<Tuple<IValueArray, int>>.CalculatedReturn(ReturnResult));

		private static Variant ReturnResult(IRuntimeFunctionContext context,
			Tuple<IValueArray, int> state)
		{
			var array = state.Item1;
			var numCols = state.Item2;
			// A count of 0 is treated as 1; negative counts, and arrays with more than one row and
			// more than one column, fall through to the invalid-value error.
			if (numCols == 0)
			{
				numCols = 1;
			}
			if (array.NumRows == 1 || array.NumCols == 1)
			{
				if (numCols >= 0)
				{
					if (array.NumRows == 1)
					{
						// The count is clamped to the width, so for a 1x5 array a count of 2
						// selects columns 4 and 5, and a count of 9 selects all five.
						numCols = Math.Min(array.NumCols, numCols);
						var cols = Enumerable.Range(array.NumCols - numCols + 1, numCols);
						return RuntimeValueProxy.Create(new ArrayViewSelectCols(array, cols));
					}

					// A 1x1 array already took the single-row branch, so here the array is a
					// single column and the same clamping applies to rows.
					numCols = Math.Min(array.NumRows, numCols);
					var rows = Enumerable.Range(array.NumRows - numCols + 1, numCols);
					return RuntimeValueProxy.Create(new ArrayViewSelectRows(array, rows, true));
				}
			}
			return RuntimeValueProxy.RuntimeErrorInvalidValue;
		}

		public RuntimeFunctionAlast()
			: base(CurryArgument.Assign1Of2, CurryResult.InvalidValue, Arg2Visitor)
		{ }

		public override CurryState<Tuple<IValueArray, int>> VisitSpecial(
			IRuntimeFunctionContext context,
			Tuple<IValueArray, int> state, VariantTypeCode specialType)
		{
			switch (specialType)
			{
				case VariantTypeCode.Unset:
					return CurryState.StickyEmptyValue(state);

				default:
					return base.VisitSpecial(context, state, specialType);
			}
		}
	}
}
