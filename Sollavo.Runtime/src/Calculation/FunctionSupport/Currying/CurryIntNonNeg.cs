using System;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// An extended version of <see cref="CurryInt{TState}"/> where the value must not be negative.
    /// </summary>
    public class CurryIntNonNeg<TState> : CurryInt<TState>
    {
        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryIntNonNeg(Func<IRuntimeFunctionContext, TState, Int32, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Int32 value)
        {
            // A negative value stops the chain with InvalidValue, and processArgument never sees
            // it. The state is left unchanged. Zero is accepted.
            if (value < 0) return CurryState.InvalidValue(state);

            // This is the same accept path as CurryInt. Keep the two in step.
            return new CurryState<TState>(_function.Invoke(context, state, value), _nextVisitor);
        }
    }
}
