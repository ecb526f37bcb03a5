/*
 * Visitor base that coerces scalars to a double and forwards them to the double overload; text is
 * parsed with the spreadsheet-style parser, and text that does not parse becomes InvalidValue.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Services;

    /// <summary>
    /// Wrapper class to remove reference.IsResolved checks.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context.
    /// </typeparam>
    /// <typeparam name="TResult">
    /// The type of result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorResolvedDouble<TContext, TResult> : RuntimeValueVisitorResolvedValue<TContext, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, string value)
        {
            // A null result means the text is not a number, and only then is InvalidValue
            // reported.
            var valueNullable = ExcelStringConversion.TryParseToDouble(value);
            if (valueNullable.HasValue)
            {
                return this.Visit(context, valueNullable.Value);
            }

            return this.Visit(context, CalcValueError.InvalidValue);
        }

        public override TResult Visit(TContext context, bool value)
        {
            // TRUE becomes 1 and FALSE 0, so three TRUE values summed give 3.
            return this.Visit(context, value ? 1d : 0d);
        }

        public override TResult Visit(TContext context, decimal value)
        {
            // Decimal keeps 28 to 29 significant digits while a double holds about 15 to 17, so
            // long decimals are rounded here.
            return this.Visit(context, (double)value);
        }

        public override TResult Visit(TContext context, int value)
        {
            return this.Visit(context, (double)value);
        }

        public override TResult Visit(TContext context, System.DateTime value)
        {
            // Dates become OLE Automation serial numbers, with whole days as the integer part and
            // the time of day as the fraction, so noon adds 0.5.
            return this.Visit(context, value.ToOADate());
        }

        public override TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            // Blank and unset values act as 0; other special codes go through the text path under
            // their enum name.
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, 0.0d),
                VariantTypeCode.Unset => this.Visit(context, 0.0d),
                _ => this.Visit(context, specialType.ToString()),
            };
        }
    }
}
