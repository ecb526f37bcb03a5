/*
 * Implements both state visitor interfaces with a default of handing back the state untouched, so
 * a derived visitor overrides only the cases it wants to change. When the caller passes the
 * visited value itself as the state, as ResolveValueVisitor.Resolve does, each leaf visit that is
 * not overridden returns that same value.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    /// <summary>Helper visitor implementation that returns the result if passed it as the state without
    /// processing it at all.</summary>
    public class ReturnStateVisitor<TContext, TResult> : 
        IRuntimeValueVisitorWithState<TContext, TResult, TResult>,
        IVariantVisitorWithState<TContext, TResult, TResult>
    {
        /// <summary>
        /// The special type is ignored; ResolveValueVisitor sets the state to Empty before calling
        /// this, so the missing-cell case returns Empty.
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
        /// The list is not traversed; a derived class that needs the elements must override this.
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

        public virtual TResult Visit(TContext context, TResult state, ICellDataArray value)
        {
            // Goes through the virtual IValueArray overload, so overriding that one also changes
            // how cell data arrays are handled.
            return Visit(context, state, value.ValueArray);
        }

        public virtual TResult Visit(TContext context, TResult state, RuntimeLambda value)
        {
            return state;
        }

        /// <summary>
        /// Errors are not turned into anything here; with the value passed as state, the error
        /// variant itself comes back.
        /// </summary>
        public virtual TResult Visit(TContext context, TResult state, CalcValueError value)
        {
            return state;
        }

        /// <summary>
        /// References are not resolved by default; ResolveValueVisitor overrides this to follow
        /// them to a value.
        /// </summary>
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
