/*
 * Passes a text, a target length, a single pad character and a location of 1 or 2 on to
 * CalculationStringHelpers.FixLength. The arguments arrive in that order, and the visitor chain
 * built from the static fields stores each one in its tuple slot. A call that stops at any stage
 * before the fourth argument gets the invalid-value result.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(id:355)]
    public class RuntimeFunctionFixlen : CurryTextSpecial<Tuple<string, int, string, int>>, IRuntimeFunction
    {
        private static readonly ICurryingVisitor<Tuple<string, int, string, int>> _arg4Visitor = new CurryIntSpecial<Tuple<string, int, string, int>>(
            CurryArgument.Assign4Of4<string, int, string, int>, CurryResult.InvalidValue<Tuple<string, int, string, int>>, 
            CurryVisitor.CalculatedReturn<Tuple<string, int, string, int>>(Implementation));

        private static readonly ICurryingVisitor<Tuple<string, int, string, int>> _arg3Visitor = new CurryTextSpecial<Tuple<string, int, string, int>>(
            CurryArgument.Assign3Of4<string, int, string, int>, CurryResult.InvalidValue<Tuple<string, int, string, int>>,
            _arg4Visitor);

        private static readonly ICurryingVisitor<Tuple<string, int, string, int>> _arg2Visitor = new CurryIntSpecial<Tuple<string, int, string, int>>(
            CurryArgument.Assign2Of4<string, int, string, int>, CurryResult.InvalidValue<Tuple<string, int, string, int>>,
            _arg3Visitor);

        public RuntimeFunctionFixlen()
            : base(CurryArgument.Assign1Of4<string, int, string, int>, CurryResult.InvalidValue<Tuple<string, int, string, int>>, _arg2Visitor)
        {
        }

        /// <summary>
        /// A date argument becomes its OLE Automation serial number, formatted as text with the
        /// current culture, and is then handled like any other text argument, so 31 December 1899
        /// becomes "1".
        /// </summary>
        public override CurryState<Tuple<string, int, string, int>> Visit(IRuntimeFunctionContext context, Tuple<string, int, string, int> state, DateTime value)
        {
            return Visit(context, state, value.ToOADate().ToString());
        }

        private static Variant Implementation(IRuntimeFunctionContext context, Tuple<string, int, string, int> state)
        {
            // Checked before the cast, because only 1 and 2 are accepted as PadLocation values
            // here.
            if (state.Item4 < 1 || state.Item4 > 2)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            var str = state.Item1;
            var toLength = state.Item2;
            var pad = state.Item3;
            var loc = (PadLocation)state.Item4;

            // The pad text must be exactly one character, since only pad[0] is passed on.
            if (pad.Length != 1)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;

            return RuntimeValueProxy.Create(CalculationStringHelpers.FixLength(str, toLength, pad[0], loc));
        }

    }
}
