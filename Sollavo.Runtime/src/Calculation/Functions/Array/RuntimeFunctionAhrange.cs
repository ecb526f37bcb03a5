/*
 * Produces a horizontal range array from two integer arguments. The constructor chains two
 * integer-currying stages: the outer one stores argument 1 of 2 and the inner one stores argument
 * 2 of 2. Once both arguments are present, the pair reaches Implementation as a tuple.
 */
using System;
using System.Reactive.Disposables;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//AHRANGE(first, last, skip) -  Returns a horizontal array of numbers that increase by a specified amount.
	//https://support.office.com/en-us/article/aharange-function-c968e037-773c-4e2b-97f0-9e90d4b78e2b
	[FunctionMetadata(422)]
	public class RuntimeFunctionAhrange : CurryInt<int, int>, IRuntimeFunction
	{
		public RuntimeFunctionAhrange()
			: base(CurryArgument.Assign1Of2, CurryResult.InvalidValue,
				new CurryInt<int, int>(
					CurryArgument.Assign2Of2, CurryResult.InvalidValue,
					CurryVisitor.CalculatedReturn<Tuple<int, int>>(Implementation)))
		{
		}

		/// <summary>
		/// Item1 and Item2 are used as the first and last values, and the third constructor
		/// argument of HorizontalRangeArray is fixed at 1.
		/// </summary>
		private static Variant Implementation(IRuntimeFunctionContext context, Tuple<int, int> state)
		{
			var first = state.Item1;
			var last = state.Item2;
			var array = new HorizontalRangeArray(first, last, 1);

			return RuntimeValueProxy.Proxy.CreateValue(array);
		}
	}
}
