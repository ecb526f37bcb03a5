using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    //WARNING: this is not a highly efficient algorithm, but Excel doesn's seem to be able to find overlapping strings, so it's not worth optimizing
    //this should be a fully compatible implementation of the expected behaviour
    [FunctionMetadata(id:364)]
    public class RuntimeFunctionInstances : CurryTextSpecial<Tuple<string, string, int>>, IRuntimeFunction
    {
        private static readonly ICurryingVisitor<Tuple<string, string, int>> _arg3Visitor = new CurryIntSpecial<Tuple<string, string, int>>(
            CurryArgument.Assign3Of3<string, string, int>, ImplementationFor2Args,
            CurryVisitor.CalculatedReturn<Tuple<string, string, int>>(Implementation));

        private static readonly ICurryingVisitor<Tuple<string, string, int>> _arg2Visitor = new CurryTextSpecial<Tuple<string, string, int>>(
            CurryArgument.Assign2Of3<string, string, int>, CurryResult.InvalidValue<Tuple<string, string, int>>,
            _arg3Visitor);

        public RuntimeFunctionInstances()
            : base(CurryArgument.Assign1Of3<string, string, int>, CurryResult.InvalidValue<Tuple<string, string, int>>, _arg2Visitor)
        {
        }

        /// <summary>
        /// Counts non-overlapping occurrences of the first text inside the second, scanning from an
        /// optional start.
        /// </summary>
        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, string, int> state)
        {
            var str = state.Item1;
            var fstr = state.Item2;
            // Start 0 and 1 both begin at index 0; start 3 begins at index 2. Negative starts are
            // rejected.
            var start = state.Item3 == 0 ? state.Item3 : state.Item3 - 1;
            if (start < 0)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            var count = 0;
            // Running to Length inclusive lets IndexOf be tried at the end position, where an
            // empty search text still matches.
            for (var i = start; i <= fstr.Length; i++)
            {
                var ind = fstr.IndexOf(str, i, StringComparison.Ordinal);
                if (ind != -1)
                {
                    count++;
                    // Setting i to the last matched index and letting the loop add one resumes
                    // just after the match, so in "aaa" searching "aa" counts 1.
                    i = ind + Math.Max(str.Length, 1) - 1;
                }
            }
            return RuntimeValueProxy.Create(count);
        }

        /// <summary>
        /// Without a third argument the start stays at its default of 0, the same as start 1.
        /// </summary>
        private static Variant ImplementationFor2Args(IRuntimeFunctionContext context, Tuple<string, string, int> state)
        {
            return Implementation(context, state);
        }
    }
}
