/*
 * Coerces arguments to 32-bit integers. Booleans map to 1 and 0, unset counts as 0, strings must
 * parse as an integer, and decimals and doubles are truncated toward zero after a range check.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public abstract class CurryingVisitorResolvedInt<TState> : CurryingVisitorResolvedValue<TState>
    {
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, string value)
        {
            var intValue = value.TryParseToInt32();
            if (!intValue.HasValue)
            {
                return Visit(context, state, CalcValueError.InvalidValue);
            }

            return Visit(context, state, intValue.Value);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, bool value)
        {
            return Visit(context, state, value ? 1 : 0);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, decimal value)
        {
            // Accepts only values strictly between int.MinValue - 1 and int.MaxValue + 1, so
            // 2147483647.9 passes and truncates to 2147483647, while 2147483648 is rejected.
            if (value <= (decimal) int.MinValue - 1 || value >= (decimal) int.MaxValue + 1)
            {
                return Visit(context, state, CalcValueError.InvalidValue);
            }

            return Visit(context, state, (int) value);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, double value)
        {
            // NaN is tested on its own because every comparison with it is false, while infinities
            // fall outside the bounds. Within range, the cast truncates, so -3.9 becomes -3.
            if (double.IsNaN(value) || value <= (double) int.MinValue - 1 || value >= (double) int.MaxValue + 1)
            {
                return Visit(context, state, CalcValueError.InvalidValue);
            }

            return Visit(context, state, (int) value);
        }

        public override CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Unset:
                    return Visit(context, state, 0);
                default:
                    return Visit(context, state, CalcValueError.InvalidValue);
            }
        }
    }
}
