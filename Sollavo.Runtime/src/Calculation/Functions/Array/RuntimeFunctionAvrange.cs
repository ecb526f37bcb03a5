/*
 * Builds a vertical range array from two integer arguments, each collected by the curried
 * visitors.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(421)]
    public class RuntimeFunctionAvrange : CurryIntSpecial<int, int>, IRuntimeFunction
    {
        /// <summary>
        /// The visitors store the two integers in order and then call Implementation.
        /// CurryResult.InvalidValue is returned when an argument is missing.
        /// </summary>
        public RuntimeFunctionAvrange() :
            base(
                CurryArgument.Assign1Of2<int, int>,
                CurryResult.InvalidValue,
                new CurryIntSpecial<int, int>(
                    CurryArgument.Assign2Of2<int, int>,
                    CurryResult.InvalidValue,
                    CurryVisitor.CalculatedReturn<Tuple<int, int>>(Implementation)
                )
            )
        {
        }

        /// <summary>
        /// Passes both integers to VerticalRangeArray with a third argument of 1, and wraps the
        /// resulting array as the function value.
        /// </summary>
        static Variant Implementation(IRuntimeFunctionContext context,
            Tuple<int, int> state)
        {
            int first = state.Item1;
            var secondArg = state.Item2;

            var rangeData =
                new VerticalRangeArray(first, secondArg, 1);
            return RuntimeValueProxy.Proxy.CreateValue(rangeData);
        }
    }
}
