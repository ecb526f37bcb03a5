/*
 * Computes a column-wise minimum over the given arrays or columns, letting the
 * CurryArraysWithColumns base collect the arguments.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(409)]
    public class RuntimeFunctionAvmin : CurryArraysWithColumns, IRuntimeFunction
    {
        /// <summary>
        /// The shared helper reduces the collected state with Math.Min along the vertical
        /// direction.
        /// </summary>
        public override Variant GetResult(IRuntimeFunctionContext context,
            PersistentStack<ArrayOrColumn> state)
        {
            return ArrayRuntimeFunctionHelpers.GetMinMaxArrayResult(
                context, state, ArrayFunctionDirection.Vertical, Math.Min);
        }
    }
}
