/*
 * Builds a horizontal view of the rightmost columns of an array without copying it. Call checks
 * that there are one or two arguments, then Implementation pops the array and an optional column
 * count, works out a 1-based column range and wraps it in ArrayViewSelectCols. With only the
 * array, just the last column is selected; with a count, the last count columns are taken, clamped
 * to the array's width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//AHLAST array, array_width, cols- Returns a horizontal array composed of the last column(s) in array.
	//https://msdn.microsoft.com/en-us/library/office/dn781136.aspx
	[FunctionMetadata(417)]
	public class RuntimeFunctionAhlast : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function AHLAST");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			var numargs = arguments.NumArguments;
			var array = ResolveArrayVisitor.Resolve(context, arguments.PopArg());
			var cols = -1;
			if (numargs >= 2)
			{
				// A count that cannot be resolved to a number becomes -1 and is rejected just
				// below; a fractional count is truncated by the cast.
				cols = (int)(ResolveDoubleVisitor.Resolve(context, arguments.PopArg()) ?? -1.0);
			}

			if (array == null || (numargs == 2 && cols < 0) || numargs > 2)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			var maxcols = array.NumCols;
			IEnumerable<int> colrange;
			if (maxcols == 0)
			{
				colrange = Enumerable.Empty<int>();
			}
			else if (numargs == 1)
			{
				colrange = new[] { maxcols };
			}
			else
			{
				//Extract first column and number of columns to select
				var startCol = Math.Max(maxcols - cols + 1, 1);
				// Example: with 5 columns, cols 2 gives startCol 4 and numCols 2 (columns 4 and
				// 5); cols 10 clamps startCol to 1 and takes all 5; cols 0 gives startCol 6 and
				// numCols 0, an empty selection.
				var numCols = Math.Max(maxcols - startCol + 1, 0);
				colrange = Enumerable.Range(startCol, numCols);
			}

			var array2 = new ArrayViewSelectCols(array, colrange);
			return RuntimeValueProxy.Proxy.CreateValue(array2);
		}
	}
}
