/*
 * Selects rows from the concatenation of one or more arrays. The first argument is a vertical list
 * of 1-based row indices. An optional boolean after it sets the inverse flag. The remaining
 * arguments are joined into one array, and an ArrayViewSelectRows view is returned over the listed
 * rows, with the inverse flag passed to the view.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(380)]
    public class RuntimeFunctionAvselect : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context,
            FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AVSELECT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, 
            FunctionArguments<Variant> arguments)
        {
            // A row list that does not resolve fails the call, as does the lack of any array after
            // it.
            var firstArray = ResolveIntegerList.Resolve1DVerticalArray(context, arguments.PopArg());
            if (firstArray == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            if (!arguments.HasArgsRemaining)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            if (firstArray.Any())
            {
                 
                // A list made up only of negative indices is an error. An empty list passes this
                // check.
                if (firstArray.All(r => r < 0))
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }
            }

            // Only a value that resolves to a boolean is consumed as the flag; anything else is
            // left to be read as an array.
            var firstArgValue = context.DeepResolveToValue(arguments.Arg0);
            
            bool inverse = false;
            if (firstArgValue.IsBool)
            {
                inverse = firstArgValue.AsBool;
                arguments.PopArg();
            }

            var concatenatedArraysData = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, false);

            if (concatenatedArraysData == null || concatenatedArraysData.Count == 0)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

             

            // All the arrays are merged into one array so that the row indices refer to a single
            // numbering.
            var concatenatedArrays = ArrayRuntimeFunctionHelpers.AsSingleArray(concatenatedArraysData);
             

            // Negative indices are dropped. If every remaining index lies beyond the last row, the
            // list is cleared. Example: for 3 rows, {5, 7} becomes empty, while {2, 5} is kept as
            // it is.
            var finalIntArgs = firstArray.Where(x => x >= 0).ToArray();
            if (finalIntArgs.Any() && finalIntArgs.All(x => x > concatenatedArrays.NumRows))
            {
                finalIntArgs = new int[]{};
            }
            
            var rearrangedArgs = new ArrayViewSelectRows(concatenatedArrays, finalIntArgs, inverse);
            return RuntimeValueProxy.Proxy.CreateValue(rearrangedArgs);
        }
    }
}
