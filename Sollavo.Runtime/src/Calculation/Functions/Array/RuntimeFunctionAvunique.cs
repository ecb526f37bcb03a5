/*
 * AVUNIQUE returns the rows of an array whose key columns hold distinct values, keeping the first
 * row of each distinct key in its original order. Implementation resolves the array and the key
 * column arguments, then passes them to GenerateUniqueIndices. That method sorts row numbers by
 * key, groups equal neighbours and picks one row per group. The selected row numbers become a
 * row-selecting view over the source array.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Collections.Generic;
using System.Linq;
using static Sollavo.Core.FunctionId;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata(AVUNIQUE)]
	public class RuntimeFunctionAvunique : IRuntimeFunction
	{
		public Variant Call(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			// Anything outside 1 to 30 arguments is logged as an error event and yields the
			// invalid-value result without evaluating the arguments.
			if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function AVUNIQUE");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		/// <summary>
		/// Returns 1-based row numbers of the first row of each distinct key combination,
		/// ascending, so the public static method can be shared by other functions.
		/// </summary>
		public static int[] GenerateUniqueIndices(
			Values.Arrays.IValueArray array,
			IEnumerable<int> colIndices,
			IRuntimeFunctionContext context,
			IRuntimeValueDoubleDispatch<int> comparer)
		{
			int numRows = array.NumRows;
			// The zero-row exit is needed because the grouping below reads sortedRows[0]
			// unconditionally.
			if (numRows == 0)
			{
				return new int[0];
			}
			var comparator = new ArrayValueExtensions.ArrayRowComparer(array, colIndices, context, comparer);
			// OrderBy is a stable sort, so rows with equal keys keep their original relative
			// order.
			int[] sortedRows = Enumerable.Range(1, numRows).OrderBy(k => k, comparator).ToArray<int>();
			int[] numbers = new int[numRows];
			int uniqueRowNumber = 1;
			numbers[sortedRows[0] - 1] = uniqueRowNumber;
			for (int i = 1; i < numRows; ++i)
			{
				// After sorting, equal keys sit next to each other, so comparing each row only
				// with its predecessor is enough to number the groups.
				if (comparator.Compare(sortedRows[i], sortedRows[i - 1]) != 0)
				{
					++uniqueRowNumber;
				}
				numbers[sortedRows[i] - 1] = uniqueRowNumber;
			}
			var used = new bool[uniqueRowNumber];
			var result = new int[uniqueRowNumber];
			int idx = 0;
			// Scanning in original row order takes the first row seen for each group number, e.g.
			// keys B,A,B,C give numbers [2,1,2,3] and result [1,2,4].
			for (int i = 0; i < numRows; ++i)
			{
				int v = numbers[i];
				if (!used[v - 1])
				{
					used[v - 1] = true;
					result[idx++] = i + 1;
				}
			}
			return result;
		}
		public Variant Implementation(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			int numKeys = (arguments.NumArguments - 1);
			// Math.Max keeps one slot for the default key when only the array argument is given.
			int[] keyNums = new int[Math.Max(numKeys, 1)];

			var array = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.Arg0, out bool empty);
			if (empty)
			{
				return RuntimeValueProxy.StickyEmpty;
			}
			if (array is null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			for (int i = 0; i < numKeys; ++i)
			{
				int num = ResolveColumnVisitor.ResolveAllowNeg(context, array, arguments.Arg(i + 1));
				// A zero column index ends the call with a plain Empty result rather than an
				// error.
				if (num == 0)
				{
					return RuntimeValueProxy.Empty;
				}
				keyNums[i] = num;
			}
			// With no key arguments, rows are compared on column 1 alone.
			if (numKeys == 0)
			{
				keyNums[0] = 1;
			}
			int[] rowNums = GenerateUniqueIndices(
				array,
				keyNums,
				context,
				SortAndGroupValueComparison.Visitor);
			var selected = new ArrayViewSelectRows(array, rowNums, false);
			return RuntimeValueProxy.Proxy.CreateValue(selected);
		}
	}
}
