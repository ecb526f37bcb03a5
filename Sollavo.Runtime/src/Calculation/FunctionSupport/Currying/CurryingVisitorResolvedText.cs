/*
 * Turns each non-text resolved value into a string and re-dispatches it to the String overload,
 * which subclasses such as CurryText implement. One text handler therefore receives booleans,
 * numbers, dates and GUIDs alike. Unset and Empty specials become an empty string, and any other
 * special type is left to the base implementation.
 */
using System;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where values are converted to text using the <see cref="Variant.ToString()"/> method.
    /// </summary>
    public abstract class CurryingVisitorResolvedText<TState> : CurryingVisitorResolvedValue<TState>
    {
        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Boolean value)
        {
            // Booleans become the upper-case words "TRUE" and "FALSE" rather than the
            // "True"/"False" that Boolean.ToString gives.
            return Visit(context, state, value ? "TRUE" : "FALSE");
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Decimal value)
        {
            return Visit(context, state, value.ToString());
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Int32 value)
        {
            return Visit(context, state, value.ToString());
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Double value)
        {
            // No format provider is passed here or for Int32 and Decimal, so the text follows the
            // current culture; for example, 1.5 comes out as "1,5" where the decimal separator is
            // a comma.
            return Visit(context, state, value.ToString());
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, DateTime value)
        {
            // The "o" round-trip pattern writes seven fractional-second digits, followed by Z or
            // an offset depending on the value's Kind.
            return Visit(context, state, value.ToString("o"));
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Guid value)
        {
            // "N" writes the GUID as 32 hexadecimal digits with no hyphens or braces.
            return Visit(context, state, value.ToString("N"));
        }

        /// <inheritdoc/>
        public override CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                // Return an empty string.
                case VariantTypeCode.Unset:
                case VariantTypeCode.Empty:
                    return Visit(context, state, String.Empty);
                default:
                    // Special types other than Unset and Empty are not turned into text.
                    return base.VisitSpecial(context, state, specialType);
            }
        }
    }
}
