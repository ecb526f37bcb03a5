/*
 * Builds a one-column array in which each row holds the sum of the numeric values in that row
 * across all the array arguments. Call accepts 1 to 30 arguments. Implementation combines them
 * into a single array and wraps it in an ArrayOpVertical that calls SumFunc with the values it
 * passes.
 */
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // ============================================================================
    // Function : AVSUM
    // Category : Array
    // Comment  : Sum of the elements of an array, row by row
    // ID       : 400
    // Code     : C9
    // Detail   : 
    // ============================================================================
    [FunctionMetadata(400)]
    public class RuntimeFunctionAvsum : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent(@"wrong number of arguments to function AVSUM");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        /// <summary>
        /// Values that ResolveDoubleVisitor cannot turn into a number are skipped rather than
        /// treated as errors. A row with no numeric value sums to 0.
        /// </summary>
        private static Variant SumFunc(IRuntimeFunctionContext context, IEnumerable<Variant> valuesInRow, int numColumns)
        {
            var sum = 0.0;

            foreach (var variant in valuesInRow)
            {
                var value = ResolveDoubleVisitor.Resolve(context, variant);
                if (value != null)
                {
                    sum += value.Value;
                }
            }

            return RuntimeValueProxy.Create(sum);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Returns null when the arguments cannot be resolved as arrays, and that produces an
            // invalid-value result.
            var rows = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true);
            if (rows == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // AsSingleArray merges all the argument arrays, so one row of the result combines that
            // row from every argument.
            var final = new ArrayOpVertical(rows.AsSingleArray(),
                                            (values, numrows) => SumFunc(context, values, numrows));

            return RuntimeValueProxy.Proxy.CreateValue(final);
        }
    }
}
