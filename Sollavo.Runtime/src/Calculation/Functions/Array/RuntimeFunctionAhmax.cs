/*
 * Computes a horizontal array of maxima from one or more arrays or columns. The
 * CurryArraysWithColumns base gathers the arguments into a stack of arrays or selected columns,
 * and GetResult hands that stack to the shared min/max helper in the horizontal direction, with
 * Math.Max as the combiner.
 */
using System;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//AHMAX( array, relative ) returns horizontal array with max of supplied array or arrays
	//https://msdn.microsoft.com/en-us/library/ff679315.aspx
	[FunctionMetadata(407)]
	public class RuntimeFunctionAhmax : CurryArraysWithColumns, IRuntimeFunction
	{
		public override Variant GetResult(IRuntimeFunctionContext context,
			PersistentStack<ArrayOrColumn> state)
		{
			return ArrayRuntimeFunctionHelpers.GetMinMaxArrayResult(context, state,
				ArrayFunctionDirection.Horizontal, Math.Max);
		}
	}
}
