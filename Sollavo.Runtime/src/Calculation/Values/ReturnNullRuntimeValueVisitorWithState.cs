/*
 * Provides the same null-returning visitor base as the stateless one, with an extra state argument
 * on each call. Every default ignores both context and state and returns null. A derived class
 * therefore overrides only the kinds it cares about and can read per-call state without keeping
 * fields. The class constraint on TResult is required for the null defaults.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    public class ReturnNullRuntimeValueVisitorWithState<TContext, TState, TResult>
        : IRuntimeValueVisitorWithState<TContext, TState, TResult>
        where TResult : class
    {
        /// <summary>
        /// Special values carry only a type code; state is available to overrides but these
        /// defaults never read it.
        /// </summary>
        public virtual TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, double value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, int value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, string value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, bool value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, Guid value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, DateTime value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, EnhancedValue value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, AppDefinedValue value)
        {
            return null;
        }

        /// <summary>
        /// Lists arrive whole, so an override that needs the elements must walk valueList itself
        /// and pass state along as it sees fit.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, IEnumerable<Variant> valueList)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, byte[] value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, decimal value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, CalcValueError value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, IReference value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, RuntimeLambda value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, IValueArray value)
        {
            return null;
        }

        /// <summary>
        /// Unlike the state-returning visitor, this default does not forward cell-data arrays to
        /// the value-array overload; it returns null directly.
        /// </summary>
        public virtual TResult Visit(TContext context, TState state, ICellDataArray value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, TState state, IValueArrayRef value)
        {
            return null;
        }

    }
}
