using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    /// <summary>
    /// Helper state visitor that traverses items in a list or argument and uses an accumulator implementation
    /// to accumulate and return a new variant that contains the accumulated state.
    /// </summary>
    /// <typeparam name="TContext">Context to pass through</typeparam>
    /// <typeparam name="TState">State to pass through</typeparam>
    public class RuntimeValueVisitorAccumulatorWithState<TContext, TState> : RuntimeValueVisitorWithStateBase<TContext, TState, Variant>
        where TContext : IRuntimeValueContext
    {
        private readonly IAccumulatorWithState<TContext, TState, Variant> _accumulator;

        public RuntimeValueVisitorAccumulatorWithState(IAccumulatorWithState<TContext, TState, Variant> accumulator)
        {
            _accumulator = accumulator;
        }

        /// <summary>
        /// Not supported - this simply creates a value from the reference as sent.
        /// </summary>
        public override Variant Visit(TContext context, TState state, IReference value)
        {
            // References are not accumulated or resolved, and are wrapped back into a Variant
            // unchanged.
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        /// <summary>
        /// Not supported - this simply creates a value using the array as sent.
        /// </summary>
        public override Variant Visit(TContext context, TState state, IValueArray value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, ICellDataArray value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, RuntimeLambda value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        /// <summary>
        /// Not supported - this simply creates a value using the special sent.
        /// </summary>
        public override Variant VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
        {
            // Specials such as empty values become a new special Variant of the same type code,
            // with no accumulation.
            return RuntimeValueProxy.Proxy.CreateSpecial(specialType);
        }

        public override Variant Visit(TContext context, TState state, double value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, int value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, string value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, bool value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, Guid value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, DateTime value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, EnhancedValue value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, AppDefinedValue value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        /// <summary>
        /// Visits an individual variant until there are none left, accumulating them
        /// via the IAccumulatorWithState.
        /// </summary>
        public override Variant Visit(TContext context, TState state, IEnumerable<Variant> valueList)
        {
            var updatedState = state;
            foreach (var variant in valueList)
            {
                // Each item is visited with the running state, so nested lists are walked
                // recursively through this same overload.
                var vresult = variant.Accept(context, updatedState, this);
                // Accumulate is given updatedState, so each item accumulates against the
                // running state built from the items before it.
                updatedState = _accumulator.Accumulate(context, updatedState, vresult);
            }

            // note: we create a normal value from the value list, even though we never
            // return the result of this accumulation. This way, any additional information
            // about the state is preserved that an external query can ask about.
            return RuntimeValueProxy.Proxy.CreateValueFromList(valueList);
        }

        public override Variant Visit(TContext context, TState state, byte[] value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        public override Variant Visit(TContext context, TState state, decimal value)
        {
            return RuntimeValueProxy.Proxy.CreateValue(value);
        }

        /// <summary>
        /// Pass to Result.
        /// </summary>
        public override Variant Visit(TContext context, TState state, CalcValueError value)
        {
            // Errors become error Variants and are not passed to the accumulator. Inside a list,
            // the Accumulate call after the visit then receives that error Variant.
            return RuntimeValueProxy.Create(value);
        }
    }
}
