/*
 * Supplies a fold-style visitor base where the state type and the result type are the same, and
 * each value kind that is not overridden returns the incoming state unchanged. A derived visitor
 * overrides only the kinds that should change the accumulated result, and all other kinds pass it
 * through. Cell-data arrays are the one kind that is forwarded to another overload rather than
 * returning state directly.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    public class ReturnStateVisitor<TContext, TResult>
        : IRuntimeValueVisitorWithState<TContext, TResult, TResult>
    {
        /// <summary>
        /// Example: visiting a special value with state 5 returns 5, because a kind with no
        /// override causes no change.
        /// </summary>
        public virtual TResult VisitSpecial(TContext context, TResult state, VariantTypeCode specialType)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, double value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, int value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, string value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, bool value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, Guid value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, DateTime value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, EnhancedValue value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, AppDefinedValue value)
        {
            return state;
        }

        /// <summary>
        /// The list is not iterated here, so its elements contribute nothing unless an override
        /// walks them.
        /// </summary>
        public virtual TResult Visit(TContext context, TResult state, IEnumerable<Variant> valueList)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, byte[] value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, decimal value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, IValueArray value)
        {
            return state;
        }

        /// <summary>
        /// Forwards to the Visit overload that matches the declared type of value.ValueArray, so an
        /// override of that overload also covers cell-data arrays. A null value throws
        /// NullReferenceException here instead of returning state.
        /// </summary>
        public virtual TResult Visit(TContext context, TResult state, ICellDataArray value)
        {
            return Visit(context, state, value.ValueArray);
        }

        public virtual TResult Visit(TContext context, TResult state, RuntimeLambda value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, CalcValueError value)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, IReference reference)
        {
            return state;
        }

        public virtual TResult Visit(TContext context, TResult state, IValueArrayRef value)
        {
            return state;
        }
    }
}
