/*
 * Returns a view of the leading columns of an array. With one argument, the view holds only the
 * first column; with a second argument, it holds that many columns, capped at the array's width. A
 * null array or a negative count gives an invalid-value error.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(414)]
    public class RuntimeFunctionAhfirst
        : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function AHFIRST");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var numArgs = arguments.NumArguments;
            var array = ResolveArrayVisitor.Resolve(context, arguments.PopArg());

            var numCols = -1;
            if (numArgs >= 2)
            {
                // The count is truncated toward zero by the cast, and a count that does not
                // resolve to a number becomes -1, which is rejected below.
                numCols = (int)ResolveDoubleVisitor.Resolve(context, arguments.PopArg()).GetValueOrDefault(-1);
            }

            // Given `Call`'s check, `numArgs > 2` cannot occur here. A count of 0 passes and
            // selects no columns.
            if (array is null || (numArgs == 2 && numCols < 0) || numArgs > 2)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // For example, with 5 columns, a count of 3.5 takes columns 1 to 3 and a count of 10
            // takes all 5.
            var take = numArgs == 1 ? 1 : Math.Min(array.NumCols, numCols);
            var rangeCols = Enumerable.Range(1, take);
            // The selection uses 1-based column numbers starting at the first column.
            var select = new ArrayViewSelectCols(array, rangeCols);

            return RuntimeValueProxy.Proxy.CreateValue(select);
        }
    }
}
