using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// Result functions for <see cref="ICurryingVisitor{TState}"/>.
    /// </summary>
    public static class CurryResult
    {
        /// <summary>
        /// Return <see cref="CalcValueError.InvalidValue"/>.
        /// </summary>
        public static Variant InvalidValue<TState>(IRuntimeFunctionContext context, TState state)
        {
            // This ignores context and state. Its signature matches the returnResult delegate, so
            // it can be passed as a method group.
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        /// <summary>
        /// Return the generic typed state.
        /// </summary>
        public static Variant Return<TState>(IRuntimeFunctionContext context, TState state)
        {
            // The whole state is wrapped as the function's value.
            return Variant.Create(state);
        }

        /// <summary>
        /// Return the first item of a tuple of generic typed states.
        /// </summary>
        public static Variant Return1Of2<T1, T2>(IRuntimeFunctionContext context, Tuple<T1, T2> state)
        {
            // The state tuple must not be null; otherwise this throws NullReferenceException.
            return Variant.Create(state.Item1);
        }

        /// <summary>
        /// Return the second item of a tuple of generic typed states.
        /// </summary>
        public static Variant Return2Of2<T1, T2>(IRuntimeFunctionContext context, Tuple<T1, T2> state)
        {
            // The tuple must not be null. Only the second item becomes the result.
            return Variant.Create(state.Item2);
        }
        /// <summary>
        /// Return the first item of a tuple of generic typed states.
        /// </summary>
        public static Variant Return1Of3<T1, T2, T3>(IRuntimeFunctionContext context, Tuple<T1, T2, T3> state)
        {
            // The tuple must not be null. The other two items are dropped.
            return Variant.Create(state.Item1);
        }

        /// <summary>
        /// Return the second item of a tuple of generic typed states.
        /// </summary>
        public static Variant Return2Of3<T1, T2, T3>(IRuntimeFunctionContext context, Tuple<T1, T2, T3> state)
        {
            // The tuple must not be null.
            return Variant.Create(state.Item2);
        }

        /// <summary>
        /// Return the third item of a tuple of generic typed states.
        /// </summary>
        public static Variant Return3Of3<T1, T2, T3>(IRuntimeFunctionContext context, Tuple<T1, T2, T3> state)
        {
            // The tuple must not be null.
            return Variant.Create(state.Item3);
        }
    }
}
