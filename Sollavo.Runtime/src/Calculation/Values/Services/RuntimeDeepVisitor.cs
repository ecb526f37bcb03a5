/*
 * Adapts the base deep visitor to the runtime-only value kinds. The instance itself is passed to
 * Accept, and it receives the caller's inner visitor as its context argument. Each overload
 * forwards the value to that inner visitor, together with the _context held by the base class, and
 * returns UnusedType.Value because only the inner visitor's side effects matter. These overloads
 * forward arrays and references as whole values and do not descend into their items.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeDeepVisitor<TContext> : DeepVisitor<TContext, IRuntimeValueVisitor<TContext, UnusedType>>, IRuntimeValueVisitor<IRuntimeValueVisitor<TContext, UnusedType>, UnusedType>
    {
        public RuntimeDeepVisitor(TContext context)
            : base(context)
        {
        }

        public UnusedType Visit(IRuntimeValueVisitor<TContext, UnusedType> context, CalcValueError value)
        {
            context.Visit(_context, value);
            return UnusedType.Value;
        }

        public UnusedType Visit(IRuntimeValueVisitor<TContext, UnusedType> context, IReference value)
        {
            context.Visit(_context, value);
            return UnusedType.Value;
        }

        public UnusedType Visit(IRuntimeValueVisitor<TContext, UnusedType> context, IValueArray value)
        {
            context.Visit(_context, value);
            return UnusedType.Value;
        }

        public UnusedType Visit(IRuntimeValueVisitor<TContext, UnusedType> context, ICellDataArray value)
        {
            context.Visit(_context, value);
            return UnusedType.Value;
        }

        public UnusedType Visit(IRuntimeValueVisitor<TContext, UnusedType> context, IValueArrayRef value)
        {
            context.Visit(_context, value);
            return UnusedType.Value;
        }

        public UnusedType Visit(IRuntimeValueVisitor<TContext, UnusedType> context, RuntimeLambda value)
        {
            context.Visit(_context, value);
            return UnusedType.Value;
        }
    }
}
