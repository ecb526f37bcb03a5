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
    /// <typeparam name="TResult">
    /// The type of result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorResolvedInt<TContext, TResult> : RuntimeValueVisitorResolvedValue<TContext, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, string value)
        {
            // Uses int.TryParse with the current culture; "2.5" or values outside the int range
            // give a value error.
            if (int.TryParse(value, out var result))
            {
                return this.Visit(context, result);
            }

            return this.Visit(context, CalcValueError.InvalidValue);
        }

        public override TResult Visit(TContext context, bool value)
        {
            return this.Visit(context, value ? 1 : 0);
        }

        public override TResult Visit(TContext context, decimal value)
        {
            // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2. A decimal outside
            // the int range gives a value error.
            var truncated = decimal.Truncate(value);
            if (truncated < int.MinValue || truncated > int.MaxValue)
            {
                return this.Visit(context, CalcValueError.InvalidValue);
            }

            return this.Visit(context, (int)value);
        }

        public override TResult Visit(TContext context, double value)
        {
            // Truncates toward zero; NaN or out-of-range doubles give a value error.
            if (double.IsNaN(value) || value <= (double)int.MinValue - 1 || value >= (double)int.MaxValue + 1)
            {
                return this.Visit(context, CalcValueError.InvalidValue);
            }

            return this.Visit(context, (int)value);
        }

        public override TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, 0),
                VariantTypeCode.Unset => this.Visit(context, 0),
                _ => this.Visit(context, specialType.ToString()),
            };
        }
    }
}
