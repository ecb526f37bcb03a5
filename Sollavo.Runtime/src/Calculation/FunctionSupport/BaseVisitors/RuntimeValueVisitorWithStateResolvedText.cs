/*
 * Stateful visitor base that renders scalars as text and forwards them, with the state, to the
 * string overload.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using System;

    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;

    /// <summary>
    /// Booleans, numbers, dates and Guids all converge on Visit(string), which keeps its
    /// InvalidValue default unless a subclass overrides it.
    /// </summary>
    public abstract class RuntimeValueVisitorWithStateResolvedText<TContext, TState, TResult> : RuntimeValueVisitorWithStateResolvedValue<TContext, TState, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, TState state, bool value)
        {
            // Renders upper-case TRUE or FALSE rather than bool.ToString's True or False.
            return this.Visit(context, state, value ? "TRUE" : "FALSE");
        }

        public override TResult Visit(TContext context, TState state, decimal value)
        {
            return this.Visit(context, state, value.ToString());
        }

        public override TResult Visit(TContext context, TState state, int value)
        {
            return this.Visit(context, state, value.ToString());
        }

        public override TResult Visit(TContext context, TState state, double value)
        {
            // Current-culture formatting applies here and for decimal and int, so the decimal
            // separator follows the thread culture.
            return this.Visit(context, state, value.ToString());
        }

        public override TResult Visit(TContext context, TState state, DateTime value)
        {
            // The round-trip format o keeps full time precision and the kind information.
            return this.Visit(context, state, value.ToString("o"));
        }

        public override TResult Visit(TContext context, TState state, Guid value)
        {
            // Format N gives 32 hex digits with no hyphens.
            return this.Visit(context, state, value.ToString("N"));
        }

        public override TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
        {
            // Empty and Unset become the empty string; any other code reaches
            // RuntimeValueVisitorWithStateBase.VisitSpecial, which reports InvalidValue.
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, state, string.Empty),
                VariantTypeCode.Unset => this.Visit(context, state, string.Empty),
                _ => base.VisitSpecial(context, state, specialType),
            };
        }
    }
}
