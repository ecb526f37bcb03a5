/*
 * Returns the auto-number key stored at a given row of an array. The CurryArray base takes the
 * array as argument 1 of 2, and Arg2Visitor takes the integer row index as argument 2 of 2.
 * CalculateResult then validates the array and the index before reading the key.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//AKEY: array, index - key of the row at index, taken from the array's auto-number column
	//https://msdn.microsoft.com/en-us/library/ff678747.aspx
	[FunctionMetadata(464)]
	public class RuntimeFunctionAkey : CurryArray<Tuple<IValueArray, int>>, IRuntimeFunction
	{
		public RuntimeFunctionAkey()
			: base(CurryArgument.Assign1Of2, CurryResult.InvalidValue, new Arg2Visitor())
		{ }

		/// <summary>
		/// CalculateResult is passed both as the second constructor argument and, wrapped by
		/// CalculatedReturn, as the final step, so either path runs the same checks.
		/// </summary>
		private class Arg2Visitor : CurryIntSpecial<Tuple<IValueArray, int>>
		{
			public Arg2Visitor()
				: base(CurryArgument.Assign2Of2, CalculateResult,
					CurryVisitor.CalculatedReturn<Tuple<IValueArray, int>>(CalculateResult))
			{
			}

			private static Variant CalculateResult(IRuntimeFunctionContext context,
				Tuple<IValueArray, int> state)
			{
				var array = state.Item1;
				if (!array.HasAutoNumberColumn)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
				var index = state.Item2;
				// Indexes are 1-based; an index outside 1..NumRows, for example 4 on a 3-row
				// array, yields 0 rather than an error.
				if (index <= 0 || index > array.NumRows)
				{
					return RuntimeValueProxy.Create(0);
				}

				var key = array.GetItem(index, array.AutoNumberColumn);
				// A key that is not numeric is reported as invalid instead of being returned.
				if (!key.IsNumeric)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
				return key;
			}
		}
	}
}
