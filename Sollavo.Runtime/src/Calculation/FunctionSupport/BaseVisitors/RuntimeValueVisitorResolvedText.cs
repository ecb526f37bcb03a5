/*
 * Visitor base that renders each scalar as text and forwards it to the string overload, so derived
 * visitors deal mainly with strings and errors.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using System;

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
    public abstract class RuntimeValueVisitorResolvedText<TContext, TResult> : RuntimeValueVisitorResolvedValue<TContext, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, bool value)
        {
            // Booleans render in upper case as TRUE or FALSE, not as bool.ToString gives them.
            return this.Visit(context, value ? "TRUE" : "FALSE");
        }

        public override TResult Visit(TContext context, decimal value)
        {
            // Parameterless ToString uses the current culture, so numbers may render differently
            // per machine.
            return this.Visit(context, value.ToString());
        }

        public override TResult Visit(TContext context, int value)
        {
            return this.Visit(context, value.ToString());
        }

        public override TResult Visit(TContext context, double value)
        {
            // Under a culture with a comma decimal separator, 1.5 renders as 1,5.
            return this.Visit(context, value.ToString());
        }

        public override TResult Visit(TContext context, DateTime value)
        {
            // The round-trip format o keeps the full date, the time to seven fractional digits,
            // and the kind information.
            return this.Visit(context, value.ToString("o"));
        }

        public override TResult Visit(TContext context, Guid value)
        {
            // Format N gives 32 hex digits with no hyphens or braces.
            return this.Visit(context, value.ToString("N"));
        }

        public override TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            // Empty and Unset become the empty string; other codes fall to the inherited
            // VisitSpecial.
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, string.Empty),
                VariantTypeCode.Unset => this.Visit(context, string.Empty),
                _ => base.VisitSpecial(context, specialType),
            };
        }
    }
}
