/*
 * Returns, for every runtime-only value kind, the Variant carried in Item2 of the context tuple,
 * ignoring the visited value. Item1 holds the caller's context and is not read here. The methods
 * are virtual, so a subclass can override only the kinds it needs to change and let every other
 * kind pass through unchanged.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimePassthroughVisitor<TContext> : PassthroughVisitor<TContext, Variant>, IRuntimeValueVisitor<Tuple<TContext, Variant>, Variant>
    {
        public virtual Variant Visit(Tuple<TContext, Variant> context, CalcValueError value)
        {
            return context.Item2;
        }

        public virtual Variant Visit(Tuple<TContext, Variant> context, IReference value)
        {
            return context.Item2;
        }

        public virtual Variant Visit(Tuple<TContext, Variant> context, RuntimeLambda value)
        {
            return context.Item2;
        }

        public virtual Variant Visit(Tuple<TContext, Variant> context, IValueArray value)
        {
            return context.Item2;
        }

        public virtual Variant Visit(Tuple<TContext, Variant> context, ICellDataArray value)
        {
            return context.Item2;
        }

        public virtual Variant Visit(Tuple<TContext, Variant> context, IValueArrayRef value)
        {
            return context.Item2;
        }
    }
}
