/*
 * Coerces arguments to booleans. Numbers of any kind are true when non-zero, dates go through
 * their OLE Automation number, strings are parsed as a number first and then as a boolean, and an
 * unset value counts as false.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public abstract class CurryingVisitorResolvedBool<TState> : CurryingVisitorResolvedValue<TState>
    {
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.DateTime value)
        {
            // A date converts to its OLE Automation number, so any date whose number is non-zero
            // is true.
            return Visit(context, state, value.ToOADate());
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Null or empty text is rejected before any parsing.
                return CurryState.InvalidValue(state);
            }

            double doubleValue;
            // Numeric parsing runs first, so "0" gives false and "2.5" gives true. Only text that
            // is not a number reaches bool.TryParse, which accepts "true" or "false" in any letter
            // case.
            if (double.TryParse(value, out doubleValue))
            {
                return Visit(context, state, doubleValue);
            }
                
            bool boolValue;
            if (bool.TryParse(value, out boolValue))
            {
                return Visit(context, state, boolValue);
            }
                
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, double value)
        {
            return Visit(context, state, value != 0);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, decimal value)
        {
            return Visit(context, state, value != 0);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, int value)
        {
            return Visit(context, state, value != 0);
        }

        public override CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state,
            VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Unset:
                    return Visit(context, state, false);    
                // Other special types become InvalidValue.
                default:
                    return Visit(context, state, CalcValueError.InvalidValue);
            }
        }
    }
}
