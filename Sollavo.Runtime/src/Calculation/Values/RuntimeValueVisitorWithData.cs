/*
 * Supplies a do-nothing base visitor over every runtime Variant type, paired with a settable Data
 * property for per-visit state. Each Visit overload returns UnusedType.Value and does nothing
 * else. A subclass therefore overrides only the types it cares about and gathers its output in
 * Data, because the visitor's return value carries no information.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    //--------------------------------------------------------------------//
    public class RuntimeValueVisitorWithData<TContext, TData>
    : IRuntimeValueVisitor<TContext, UnusedType>
    {
        /// <summary>
        /// Holds whatever a subclass collects or reads during visits. It starts as default(TData)
        /// and is never reset here, so reusing the visitor means setting it again.
        /// </summary>
        public TData Data { get; set; }

        //----------------------------------------------------------------//
        // The following visitors do nothing
        public virtual UnusedType VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            return UnusedType.Value;
        }

        public virtual UnusedType Visit(TContext context, double value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, int value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, string value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, Boolean value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, Guid value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, DateTime value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, EnhancedValue value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, AppDefinedValue value)
        {
            return UnusedType.Value;
        }
        /// <summary>
        /// Value lists arrive here as IEnumerable&lt;Variant&gt;, unlike the RuntimeValue lists
        /// passed to IRuntimeVariantVisitor implementations.
        /// </summary>
        public virtual UnusedType Visit(TContext context, IEnumerable<Variant> valueList)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, byte[] value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, decimal value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, CalcValueError value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, Reference.IReference value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, IValueArray value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, ICellDataArray value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, IValueArrayRef value)
        {
            return UnusedType.Value;
        }
        public virtual UnusedType Visit(TContext context, RuntimeLambda value)
        {
            return UnusedType.Value;
        }
    } // End of class
} // End of namespace
