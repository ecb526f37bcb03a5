namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;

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
    public abstract class RuntimeValueVisitorWithStateResolvedInt<TContext, TState, TResult> : RuntimeValueVisitorWithStateResolvedValue<TContext, TState, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, TState state, string value)
        {
            // Current-culture int parsing; fractions or overflowing text give a value error rather
            // than rounding.
            if (int.TryParse(value, out var result))
            {
                return this.Visit(context, state, result);
            }

            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        public override TResult Visit(TContext context, TState state, bool value)
        {
            return this.Visit(context, state, value ? 1 : 0);
        }

        public override TResult Visit(TContext context, TState state, decimal value)
        {
            // Truncates toward zero, so -1.5 gives -1; a decimal outside the int range gives a
            // value error.
            var truncated = decimal.Truncate(value);
            if (truncated < int.MinValue || truncated > int.MaxValue)
            {
                return this.Visit(context, state, CalcValueError.InvalidValue);
            }

            return this.Visit(context, state, (int)value);
        }

        public override TResult Visit(TContext context, TState state, double value)
        {
            // Truncates toward zero; NaN, infinities and out-of-range values give a value error.
            if (double.IsNaN(value) || value <= (double)int.MinValue - 1 || value >= (double)int.MaxValue + 1)
            {
                return this.Visit(context, state, CalcValueError.InvalidValue);
            }

            return this.Visit(context, state, (int)value);
        }

        public override TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
        {
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, state, 0),
                VariantTypeCode.Unset => this.Visit(context, state, 0),
                _ => this.Visit(context, state, specialType.ToString()),
            };
        }
    }
}
