/*
 * Reference-type counterpart of CoreValueConverter. It uses the same visitor-based dispatch, but
 * TResult is a class, so null itself marks a failed conversion. Subclasses override the overloads
 * for source types they can handle, and the rest return null. ConvertValue runs the visitor and
 * raises gotError when the result is null. Enhanced values are converted through their wrapped
 * value.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public abstract class CoreValueConverterNullable<TResult, TContext> : IVariantVisitor<TContext, TResult>, IValueConverter<TContext, Variant, TResult>
        where TResult : class
    {
        /// <summary>
        /// A null result is returned as it is after gotError is set, so a subclass cannot produce
        /// null as a successful result. gotError is never reset to false.
        /// </summary>
        public virtual TResult ConvertValue(TContext context, Variant value, ref bool gotError)
        {
            var result = value.Accept(context, this);

            if (result == null)
                gotError = true;

            return result;
        }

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
            // The extra data of the enhanced value plays no part in the result.
            return value.Value.Accept(context, this);
        }

        public virtual TResult Visit(TContext context, AppDefinedValue value)
        {
            return null;
        }

        public virtual TResult Visit(TContext context, System.Collections.Generic.IEnumerable<Variant> valueList)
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
    }
}
