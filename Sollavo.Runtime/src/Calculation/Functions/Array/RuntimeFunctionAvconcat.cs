/*
 * Stacks array arguments vertically into one view for AVCONCAT. Call accepts 1 to 30 arguments.
 * Implementation pops each argument, resolves it to an array and skips empty ones. Every remaining
 * array must have the same column count as the first one, and the list is then wrapped in an
 * ArrayVerticalConcatView.
 */
namespace Sollavo.Runtime.Calculation.Functions.Array
{
    using System;
    using System.Collections.Generic;

    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.FunctionSupport;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;

    [FunctionMetadata(378)]
    public class RuntimeFunctionAvconcat : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments >= 1 && arguments.NumArguments <= 30)
            {
                return this.Implementation(context, arguments);
            }
            else
            {
                context.RecordErrorEvent("wrong number of arguments to function AVCONCAT", System.Array.Empty<object>());
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var parameter = new List<IValueArray>();
            if (!arguments.HasArgsRemaining)
            {
                context.RecordErrorEvent("Expected 1 or more array/row index arguments");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // -1 means no array has fixed the column count yet, and the first non-empty array sets
            // it. For example, a 2-column array followed by a 3-column array returns the
            // invalid-value error.
            var last_num_col = -1;
            while (arguments.HasArgsRemaining)
            {
                var proxy = arguments.PopArg();
                var arr = Calculation.FunctionSupport.BaseVisitors.ResolveArrayOrEmptyVisitor.Resolve(context, proxy, out var isEmpty);
                if (isEmpty)
                {
                    // Empty arguments add no rows and don't set the column count.
                    continue;
                }

                if (arr == null)
                {
                    // A non-empty argument that doesn't resolve to an array makes the whole call
                    // fail.
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                var numCols = arr.NumCols;
                if (last_num_col < 0)
                {
                    last_num_col = numCols;
                }
                else if (last_num_col != numCols)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                }

                parameter.Add(arr);
            }

            if (parameter.Count == 0)
            {
                // If every argument was empty, the result is Empty rather than an error.
                return Variant.Empty;
            }

            var value = new ArrayVerticalConcatView(parameter);
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }
    }
}
