/*
 * Returns the 1-based position of the first text inside the second, searching from an optional
 * 1-based start that defaults to 1. The base class and the two static visitors form a chain that
 * stores one argument per tuple slot and then hands on to the next visitor.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(id:124)]
    public class RuntimeFunctionFind : CurryText<Tuple<string, string, int>>, IRuntimeFunction
    {
        /// <summary>
        /// Third argument is the integer start; a call that ends after two arguments goes to
        /// ImplementationFor2Args rather than to the invalid-value result.
        /// </summary>
        private static readonly ICurryingVisitor<Tuple<string, string, int>> _arg3Visitor = new CurryInt<Tuple<string, string, int>>(
            CurryArgument.Assign3Of3<string, string, int>, ImplementationFor2Args,
            CurryVisitor.CalculatedReturn<Tuple<string, string, int>>(Implementation));

        private static readonly ICurryingVisitor<Tuple<string, string, int>> _arg2Visitor = new CurryText<Tuple<string, string, int>>(
            CurryArgument.Assign2Of3<string, string, int>, CurryResult.InvalidValue<Tuple<string, string, int>>, _arg3Visitor);

        public RuntimeFunctionFind()
            : base(CurryArgument.Assign1Of3<string, string, int>, CurryResult.InvalidValue<Tuple<string, string, int>>, _arg2Visitor)
        {
        }

        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string, int> state)
        {
            var f = state.Item1;
            var str = state.Item2;
            var start = state.Item3;

            // The start must fall inside the searched text, so an empty searched text always
            // yields the error.
            if (start < 1 || start > str.Length)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            if (string.IsNullOrEmpty(f))
                return RuntimeValueProxy.Proxy.CreateValue(start);

            // Converts to the 0-based index that IndexOf expects and back again: finding "b" in
            // "abcb" from 3 searches from index 2, finds 3 and returns 4.
            var ind = str.IndexOf(f, start - 1);
            return ind < 0 ? RuntimeValueProxy.RuntimeErrorInvalidValue : RuntimeValueProxy.Proxy.CreateValue(ind + 1);
        }

        private static Variant ImplementationFor2Args(IRuntimeFunctionContext context, Tuple<string, string, int> state)
        {
            return
                Implementation(context,
                    Tuple.Create(state.Item1, state.Item2, 1));
        }
    }
}
