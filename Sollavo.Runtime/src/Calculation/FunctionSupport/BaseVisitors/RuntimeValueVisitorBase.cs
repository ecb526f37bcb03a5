/*
 * Supplies fallback handling for a stateless visitor that produces a TResult. Each value kind a
 * derived class does not override is redirected to the abstract error visit with InvalidValue, so
 * the derived class decides in one place what unsupported input becomes. Two overloads differ: an
 * enhanced value is unwrapped and accepted again by this same visitor, and a cell data array is
 * forwarded to the value array overload.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    /// <summary>
    /// Default visitor base implementation that implements default behavior if left unsupported.
    /// Unsupported types are visited as CalcValueError.InvalidValue.
    /// </summary>
    public abstract class RuntimeValueVisitorBase<TContext, TResult> : IRuntimeValueVisitor<TContext, TResult>
        where TContext : IRuntimeValueContext
    {
        /// <summary>
        /// Every fallback below ends here with InvalidValue, so a derived class that returns, say,
        /// null here turns each unsupported kind into null.
        /// </summary>
        public abstract TResult Visit(TContext context, CalcValueError value);

        /// <summary>
        /// Special values such as empty are unsupported too, so an empty input becomes the
        /// InvalidValue error unless this is overridden.
        /// </summary>
        public virtual TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, double value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, int value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, string value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, bool value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, Guid value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, DateTime value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, EnhancedValue value)
        {
            // Accept dispatches the wrapped value back through this visitor, so the result depends
            // on the inner kind; a wrapped double still ends at InvalidValue unless the double
            // overload is overridden.
            return value.Value.Accept(context, this);
        }

        public virtual TResult Visit(TContext context, AppDefinedValue value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// The list is not walked element by element; the whole list maps to a single error.
        /// </summary>
        public virtual TResult Visit(TContext context, IEnumerable<Variant> valueList)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, byte[] value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, decimal value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// References are not resolved here; a derived class must override this to look them up.
        /// </summary>
        public virtual TResult Visit(TContext context, IReference value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, IValueArray value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, ICellDataArray value)
        {
            // Calls the virtual IValueArray overload, so a cell data array gets whatever a derived
            // class does for value arrays, and InvalidValue if neither is overridden.
            return Visit(context, value.ValueArray);
        }

        public virtual TResult Visit(TContext context, IValueArrayRef value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }

        public virtual TResult Visit(TContext context, RuntimeLambda value)
        {
            return Visit(context, CalcValueError.InvalidValue);
        }
    }
}
