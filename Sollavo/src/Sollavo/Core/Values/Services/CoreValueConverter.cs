/*
 * Base for converting a Variant to a value-type result. ConvertValue passes itself into
 * Variant.Accept, and each Visit overload returns the converted value or null when that source
 * type cannot be converted. Subclasses override only the overloads they support; every other
 * overload yields null, which ConvertValue turns into default(TResult) with gotError set. Enhanced
 * values are unwrapped and their inner value is converted, so their extra data is ignored.
 */
using System;

namespace Sollavo.Core.Values.Services
{
    public abstract class CoreValueConverter<TResult, TContext> : IVariantVisitor<TContext, TResult?>, IValueConverter<TContext, Variant, TResult>
        where TResult : struct
    {
        /// <summary>
        /// gotError is only ever set to true here and never cleared, so callers can pass one flag
        /// through several conversions and check it once at the end.
        /// </summary>
        public virtual TResult ConvertValue(TContext context, Variant value, ref bool gotError)
        {
            var nullableResult = value.Accept(context, this);

            // Null is the failure signal, which is why the visitor returns TResult? rather than
            // TResult.
            if (nullableResult != null)
                return nullableResult.Value;

            gotError = true;
            return default(TResult);
        }

        public virtual TResult? VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, double value)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, int value)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, string value)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, bool value)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, Guid value)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, DateTime value)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, EnhancedValue value)
        {
            // Recurses on the wrapped value with the same context and visitor.
            return value.Value.Accept(context, this);
        }

        public virtual TResult? Visit(TContext context, AppDefinedValue value)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, System.Collections.Generic.IEnumerable<Variant> valueList)
        {
            return null;
        }

        public virtual TResult? Visit(TContext context, byte[] value)
        {
             return null;           
        }

        public virtual TResult? Visit(TContext context, decimal value)
        {
            return null;
        }
    }
}
