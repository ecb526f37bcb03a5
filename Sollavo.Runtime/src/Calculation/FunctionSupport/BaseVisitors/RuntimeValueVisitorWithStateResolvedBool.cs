/*
 * Stateful visitor base that coerces scalars to bool and forwards them, with the state, to the
 * bool overload; that overload's default in RuntimeValueVisitorWithStateBase reports InvalidValue
 * unless a subclass overrides it.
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
    public abstract class RuntimeValueVisitorWithStateResolvedBool<TContext, TState, TResult> : RuntimeValueVisitorWithStateResolvedValue<TContext, TState, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, TState state, string value)
        {
            // Only true or false parse, ignoring letter case and outer whitespace; text such as 1
            // or yes reports InvalidValue.
            if (bool.TryParse(value, out var result))
            {
                return this.Visit(context, state, result);
            }

            return this.Visit(context ,state, CalcValueError.InvalidValue);
        }

        public override TResult Visit(TContext context, TState state, double value)
        {
            // Any nonzero value is true, NaN included because NaN != 0 holds; 0 and -0.0 are
            // false.
            return this.Visit(context, state, value != 0);
        }

        public override TResult Visit(TContext context, TState state, decimal value)
        {
            return this.Visit(context, state, value != 0);
        }

        public override TResult Visit(TContext context, TState state, int value)
        {
            return this.Visit(context, state, value != 0);
        }

        public override TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
        {
            // Blank and unset values are false; other special codes are visited as their enum name
            // and so go through the text parsing.
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, state, false),
                VariantTypeCode.Unset => this.Visit(context, state, false),
                _ => this.Visit(context, state, specialType.ToString()),
            };
        }
    }
}
