/*
 * Turns a number, text, boolean or date into a double. Numbers pass through unchanged, booleans
 * become 1 or 0, and dates become their OLE Automation date serial. Text is tried in order as a
 * percentage, then a number, then a date, and falls back to an invalid-value state.
 */
using System;
using System.Globalization;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(33)]
    public class RuntimeFunctionValue : CurryingVisitorResolvedDouble<double>
    {
        public override CurryState<double> Visit(
            IRuntimeFunctionContext context,
            double state,
            double value)
        {
            return CurryState.SimpleReturn(value);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, string value)
        {
            // Text containing % is read as a percentage.
            if (value.Contains("%"))
            {
                // The stripped text stays in value, so if it does not parse here, the later number
                // and date parses see it without the percent sign.
                value = value.Replace("%", "");
                // NumberStyles.Any with the current culture accepts group separators, currency
                // symbols, parentheses and exponents, so "1,234" reads as 1234 in a culture that
                // groups with commas.
                if (double.TryParse(
                    value,
                    NumberStyles.Any,
                    CultureInfo.CurrentCulture,
                    out var valueEb))
                {
                    // A percentage is scaled down by a hundred, so "50%" becomes 50 and then 0.5.
                    valueEb = valueEb / 1.0E+2;
                    return CurryState.SimpleReturn(valueEb);
                }
            }

            if (double.TryParse(
                value,
                NumberStyles.Any,
                CultureInfo.CurrentCulture,
                out var finalValue))
            {
                return CurryState.SimpleReturn(finalValue);
            }

            if (DateTime.TryParse(value, out var valueDate))
            {
                // ToOADate throws OverflowException for a date it cannot represent, and that case
                // is reported as an invalid value.
                try
                {
                    return CurryState.SimpleReturn(valueDate.ToOADate());
                }
                catch
                {
                    return CurryState.InvalidValue(0.0);
                }
            }

            return CurryState.InvalidValue(0.0);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, bool value)
        {
            return value ? CurryState.SimpleReturn(1.0) : CurryState.SimpleReturn(0.0);
        }

        public override CurryState<double> Visit(IRuntimeFunctionContext context, double state, DateTime value)
        {
            return CurryState.SimpleReturn(value.ToOADate());
        }
    }
}
