/*
 * Lets a visitor written for one result type serve where another result type is needed. The
 * abstract adapter implements IRuntimeVariantVisitor for TResult by forwarding each call, with its
 * context and value unchanged, to an inner visitor that yields TSource. It then passes that result
 * through Convert. The concrete subclass supplies a Convert that takes the Variant out of a
 * RuntimeValue, so a visitor producing RuntimeValue can be used where Variant results are
 * expected.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    //--------------------------------------------------------------------//
    public abstract class RuntimeVariantVisitorAdapter<TContext, TSource, TResult>
    : IRuntimeVariantVisitor<TContext, TResult>
    {
        /// <summary>
        /// The wrapped visitor that does the real work; every Visit method calls it, so it must be
        /// non-null.
        /// </summary>
        private readonly IRuntimeVariantVisitor<TContext, TSource> _inner;

        //----------------------------------------------------------//
        protected abstract TResult Convert(TSource value);

        //----------------------------------------------------------//
        protected RuntimeVariantVisitorAdapter(IRuntimeVariantVisitor<TContext, TSource> inner)
        { _inner = inner; }


        //-----------------------------------------------------------------------//
        public TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            // VisitSpecial and each Visit overload follow the same shape: the inner visitor runs
            // first with the same arguments, then its result is converted. Nothing is kept between
            // calls.
            return Convert(_inner.VisitSpecial(context, specialType));
        }

        public TResult Visit(TContext context, double value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, int value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, string value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, bool value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, Guid value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, DateTime value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, EnhancedValue value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, AppDefinedValue value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, IEnumerable<RuntimeValue> valueList)
        {
            // The list is handed on without being enumerated, so the inner visitor decides whether
            // and how often it is read.
            return Convert(_inner.Visit(context, valueList));
        }
        public TResult Visit(TContext context, byte[] value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, decimal value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, CalcValueError value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, Reference.IReference value)
        {
            return Convert(_inner.Visit(context, value));
        }
        /// <summary>
        /// Table values take the same forward-and-convert path as the scalar types.
        /// </summary>
        public TResult Visit(TContext context, Tables.ITable value)
        {
            return Convert(_inner.Visit(context, value));
        }
        public TResult Visit(TContext context, RuntimeLambda value)
        {
            return Convert(_inner.Visit(context, value));
        }
    } // End of class

    //--------------------------------------------------------------------//
    public class RuntimeVariantVisitorAdapterToCalcValue<TContext>
    : RuntimeVariantVisitorAdapter<TContext, RuntimeValue, Variant>
    {
        //--------------------------------------------------------------------//
        public RuntimeVariantVisitorAdapterToCalcValue(IRuntimeVariantVisitor<TContext, RuntimeValue> inner)
        : base(inner)
        { }

        //----------------------------------------------------------//
        protected override Variant Convert(RuntimeValue value)
        { return value.Variant; }
    } // End of class
} // End of namespace
