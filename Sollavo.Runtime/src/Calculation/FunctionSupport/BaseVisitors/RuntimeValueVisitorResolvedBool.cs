/*
 * Visitor base that coerces each scalar to a bool and hands it to the bool overload; text that
 * does not parse becomes InvalidValue.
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
    public abstract class RuntimeValueVisitorResolvedBool<TContext, TResult> : RuntimeValueVisitorResolvedValue<TContext, TResult>
        where TContext : IRuntimeValueContext
    {
        public override TResult Visit(TContext context, string value)
        {
            // bool.TryParse accepts only true or false in any letter case, with outer whitespace
            // allowed, so text such as 1 or yes gives InvalidValue.
            if (bool.TryParse(value, out var result))
            {
                return this.Visit(context, result);
            }

            return this.Visit(context, CalcValueError.InvalidValue);
        }

        public override TResult Visit(TContext context, double value)
        {
            // Any nonzero value is true, NaN included because NaN != 0 holds; 0 and -0.0 are
            // false.
            return this.Visit(context, value != 0);
        }

        public override TResult Visit(TContext context, decimal value)
        {
            return this.Visit(context, value != 0);
        }

        public override TResult Visit(TContext context, int value)
        {
            return this.Visit(context, value != 0);
        }

        public override TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            // Empty and Unset count as false; any other special code is visited as its enum name
            // and so goes through the text parsing above.
            return specialType switch
            {
                VariantTypeCode.Empty => this.Visit(context, false),
                VariantTypeCode.Unset => this.Visit(context, false),
                _ => this.Visit(context, specialType.ToString()),
            };
        }
    }
}
