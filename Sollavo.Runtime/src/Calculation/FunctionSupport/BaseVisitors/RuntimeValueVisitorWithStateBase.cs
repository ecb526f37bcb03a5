namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using System;
    using System.Collections.Generic;

    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Reference;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;

    /// <summary>
    /// Base class for implementing state machine runtime value visitors, minimal implementation to the percental required by the interface.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type context.
    /// </typeparam>
    /// <typeparam name="TState">
    /// The type of the evaluation state
    /// </typeparam>
    /// <typeparam name="TResult">
    /// The type of the result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorWithStateBase<TContext, TState, TResult> : IRuntimeValueVisitorWithState<TContext, TState, TResult>
        where TContext : IRuntimeValueContext
    {
        /// <summary>
        /// The visit overridden to calc value error.
        /// </summary>
        public abstract TResult Visit(TContext context, TState state, CalcValueError value);

        /// <summary>
        /// Every overload in this class defaults to a value error, so subclasses override only the
        /// types they accept.
        /// </summary>
        public virtual TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to double.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, double value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to integer.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, int value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to string.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, string value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to bool.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, bool value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overriden to Guid.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, Guid value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, TState state, DateTime value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, TState state, EnhancedValue value)
        {
            // Unwraps the enhanced value and dispatches the inner variant, so wrapping never
            // changes how a value is handled.
            return value.Value.Accept(context, state, this);
        }

        public virtual TResult Visit(TContext context, TState state, AppDefinedValue value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to list[of]
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, IEnumerable<Variant> valueList)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to byte array.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, byte[] value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to decimal
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, decimal value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden reference.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, IReference value)
        {
            // Basically shouldn't see a reference because if it's being returned it should be resolved.
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to array.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, IValueArray value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden to cell data array.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, ICellDataArray value)
        {
            // Cell data arrays are forwarded as their plain value array, so overriding the
            // IValueArray overload covers both.
            return this.Visit(context, state, value.ValueArray);
        }

        /// <summary>
        /// The visit overridden to array reference.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, IValueArrayRef value)
        {
            // Array references are rejected by default; the resolved subclasses follow them to a
            // value instead.
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The visit overridden RuntimeLambda.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, RuntimeLambda value)
        {
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }
    }
}
