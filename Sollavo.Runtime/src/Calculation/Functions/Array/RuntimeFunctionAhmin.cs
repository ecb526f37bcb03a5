/*
 * Computes a horizontal array of minima from one or more arrays or columns. The
 * CurryArraysWithColumns base gathers the arguments into a stack of arrays or selected columns,
 * and GetResult passes that stack to the shared min/max helper in the horizontal direction, with
 * Math.Min as the combiner.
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
	//AHMIN( array, relative ) returns horizontal array with min of column given supplied array
	//https://msdn.microsoft.com/en-us/library/ff678717.aspx
	[FunctionMetadata(410)]
	public class RuntimeFunctionAhmin : CurryArraysWithColumns, IRuntimeFunction
	{
		public override Variant GetResult(IRuntimeFunctionContext context,
			PersistentStack<ArrayOrColumn> state)
		{
			return ArrayRuntimeFunctionHelpers.GetMinMaxArrayResult(context, state,
				ArrayFunctionDirection.Horizontal, Math.Min);
		}
	}
}
