/*
 * Converts a visited runtime variant to a .NET object by returning each value as it arrives.
 * Special values come back as their boxed VariantTypeCode rather than null, so callers can tell
 * the Empty code apart from other special codes.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    public class ToObjectConverter<TContext>
    : IRuntimeVariantVisitor<TContext, Object>
    {
        public virtual object VisitSpecial(TContext context, VariantTypeCode specialType)
        { return specialType; }

        // -- Sample methods for subclasses that wish to override to -- //
        public virtual object Visit(TContext context, double value)
        {
            // Numeric and other value-type arguments are boxed into the returned object.
            return value;
        }
        public virtual object Visit(TContext context, int value)
        {
            return value;
        }
        public virtual object Visit(TContext context, string value)
        {
            return value;
        }
        public virtual object Visit(TContext context, bool value)
        {
            return value;
        }
        public virtual object Visit(TContext context, Guid value)
        {
            return value;
        }
        public virtual object Visit(TContext context, DateTime value)
        {
            return value;
        }
        public virtual object Visit(TContext context, EnhancedValue value)
        {
            return value;
        }
        public virtual object Visit(TContext context, AppDefinedValue value)
        {
            return value;
        }
        /// <summary>
        /// Returns the same enumerable reference it was given, without enumerating it.
        /// </summary>
        public virtual object Visit(TContext context, IEnumerable<RuntimeValue> valueList)
        {
            return valueList;
        }
        public virtual object Visit(TContext context, byte[] value)
        {
            return value;
        }
        public virtual object Visit(TContext context, decimal value)
        {
            return value;
        }
        public virtual object Visit(TContext context, CalcValueError value)
        {
            return value;
        }
        public virtual object Visit(TContext context, Reference.IReference value)
        {
            return value;
        }
        /// <summary>
        /// Unlike the methods above, this overload and the lambda overload are not virtual, so a
        /// subclass cannot change how tables and lambdas are converted.
        /// </summary>
        public object Visit(TContext context, Tables.ITable value)
        {
            return value;
        }

        public object Visit(TContext context, RuntimeLambda value)
        {
            return value;
        }
    } // End of class
} // End of namespace
