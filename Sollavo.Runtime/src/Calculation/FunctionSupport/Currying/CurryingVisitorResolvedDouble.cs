/*
 * Coerces arguments to doubles. Booleans map to 1 and 0, integers and decimals are cast, dates
 * become their OLE Automation number, unset counts as 0, and strings are parsed as a number and
 * then as a date.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public abstract class CurryingVisitorResolvedDouble<TState> : CurryingVisitorResolvedValue<TState>
    {
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, string value)
        {
            var doubleValue = value.TryParseToDouble();
            if (doubleValue.HasValue)
            {
                return Visit(context, state, doubleValue.Value);
            }

            // Text that does not parse as a number is tried as a date using the current culture,
            // and a parsed date then goes through the DateTime overload.
            DateTime dateValue;
            if (DateTime.TryParse(value, out dateValue))
            {
                return Visit(context, state, dateValue);
            }

            return Visit(context, state, CalcValueError.InvalidValue);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, bool value)
        {
            return Visit(context, state, value ? 1.0 : 0.0);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, decimal value)
        {
            return Visit(context, state, (double) value);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, int value)
        {
            return Visit(context, state, (double) value);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, DateTime value)
        {
            // ToOADate throws OverflowException for dates it can't represent, and that becomes
            // InvalidValue rather than an exception.
            try
            {
                return Visit(context, state, value.ToOADate());
            }
            catch (OverflowException)
            {
                return Visit(context, state, CalcValueError.InvalidValue);
            }
        }

        public override CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Unset:
                    return Visit(context, state, 0.0);    
                default:
                    // Other special type codes are passed as their enum name to the string
                    // overload. They become a number only if that text parses as a number or a
                    // date, and InvalidValue otherwise.
                    return Visit(context, state, specialType.ToString());
            }
        }
    }
}
