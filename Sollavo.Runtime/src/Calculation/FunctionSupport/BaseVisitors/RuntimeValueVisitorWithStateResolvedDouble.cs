/*
 * Stateful visitor base that coerces scalars to double, each with the caller's state, and sends
 * them to the double overload. Text that does not parse reports InvalidValue. Types without an
 * override here, such as Guid or byte arrays, fall to the inherited InvalidValue defaults.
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
    /// <typeparam name="TState">
    /// The type of state.
    /// </typeparam>
    /// <typeparam name="TResult">
    /// The type of result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorWithStateResolvedDouble<TContext, TState, TResult> : RuntimeValueVisitorWithStateResolvedValue<TContext, TState, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, TState state, string value)
        {
            // The parser returns null for non-numeric text, and that is the only case reported
            // here as InvalidValue.
            var valueNullable = ExcelStringConversion.TryParseToDouble(value);
            if (valueNullable.HasValue)
            {
                return this.Visit(context, state, valueNullable.Value);
            }

            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        public override TResult Visit(TContext context, TState state, bool value)
        {
            // TRUE counts as 1 and FALSE as 0.
            return this.Visit(context, state, value ? 1d : 0d);
        }

        public override TResult Visit(TContext context, TState state, decimal value)
        {
            // Not all of decimal's 28 to 29 digits fit in a double, so long values are rounded.
            return this.Visit(context, state, (double)value);
        }

        public override TResult Visit(TContext context, TState state, int value)
        {
            return this.Visit(context, state, (double)value);
        }

        public override TResult Visit(TContext context, TState state, System.DateTime value)
        {
            // The result is an OLE Automation serial number, with days as the whole part and the
            // time of day as the fraction, so 6 a.m. adds 0.25.
            return this.Visit(context, state, value.ToOADate());
        }

        public override TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
        {
            // Blank and unset values act as 0; other codes go through text parsing under their
            // enum name.
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, state, 0.0d),
                VariantTypeCode.Unset => this.Visit(context, state, 0.0d),
                _ => this.Visit(context, state, specialType.ToString()),
            };
        }
    }
}
