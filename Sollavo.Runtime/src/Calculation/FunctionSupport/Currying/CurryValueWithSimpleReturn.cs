/*
 * Answers every resolved-value visit with one precomputed CurryState, ignoring both the incoming
 * state and the value. The visits covered are special types, numbers, text, booleans, GUIDs,
 * dates, app-defined values, lists, byte arrays, decimals and errors. Subclasses override only the
 * visits that need a different answer; CurryTrueFalseTest derives from it with a false default.
 * Cell-range and matrix-cell visits are inherited from CurryingVisitorResolvedValue, and a missing
 * matrix cell goes through VisitSpecial with Empty, so it too returns the default.
 */
using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public class CurryValueWithSimpleReturn<TState> : CurryingVisitorResolvedValue<TState>
    {
        /// <summary>
        /// Built once in the constructor. Since CurryState is a struct, each return hands the
        /// caller a copy, so changing its State or NextVisitor does not alter this stored default.
        /// </summary>
        protected readonly CurryState<TState> _defaultValue;

        /// <param name="defaultValue">Return this value for all possible visits that are not overridden.</param>
        public CurryValueWithSimpleReturn(TState defaultValue)
        {
            // SimpleReturn pairs the value with CurryVisitor<TState>.SimpleReturn as the next
            // visitor; for example, CurryTrueFalseTest passes false here.
            _defaultValue = CurryState.SimpleReturn(defaultValue);
        }

        /// <inheritdoc/>
        public override CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType)
        {
            // The state argument is dropped, so whatever earlier arguments built up is replaced by
            // the default value.
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Double value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Int32 value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, String value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Boolean value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Guid value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, DateTime value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, AppDefinedValue value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.Collections.Generic.IEnumerable<Variant> valueList)
        {
            // The list is not walked; the whole list gets the single default answer.
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Byte[] value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Decimal value)
        {
            return _defaultValue;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            // Error values are not passed through either; an incoming error also yields the
            // default unless a subclass overrides this visit.
            return _defaultValue;
        }
    }
}
