/*
 * Supplies a visitor base in which every visit of a runtime value returns null, whether the value
 * is a scalar, list, error, reference, lambda or array. A derived visitor overrides only the kinds
 * it handles and gets null for the rest, so callers must read null as "this value kind was not
 * handled". The class constraint on TResult is what allows null as the default result.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    public class ReturnNullRuntimeValueVisitor<TContext, TResult>
        : IRuntimeValueVisitor<TContext, TResult>
        where TResult : class
    {
        /// <summary>
        /// Special values arrive only as a type code with no payload, so an override can tell them
        /// apart only by specialType.
        /// </summary>
        public virtual TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, double value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, int value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, string value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, bool value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, Guid value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, DateTime value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, EnhancedValue value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, AppDefinedValue value)
        {
            return null;
        }

        /// <summary>
        /// The whole list arrives in one call and its elements are not visited here, so an override
        /// that needs them has to walk valueList itself.
        /// </summary>
        public virtual TResult Visit(TContext context, IEnumerable<Variant> valueList)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, byte[] value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, decimal value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, CalcValueError value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, IReference value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, RuntimeLambda value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, IValueArray value)
        {
            return null;
        }

        /// <summary>
        /// Cell-data arrays get their own null default and are not forwarded to the value-array
        /// overload.
        /// </summary>
        public virtual TResult Visit(TContext context, ICellDataArray value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, IValueArrayRef value)
        {
            return null;
        }
    }
}
