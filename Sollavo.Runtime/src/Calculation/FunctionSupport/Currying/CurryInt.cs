using System;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a specific type of value is required.
    /// </summary>
    public class CurryInt<TState> : CurryingVisitorResolvedInt<TState>
    {
        /// <summary>
        /// These fields are protected so that subclasses such as CurryIntNonNeg can rebuild the
        /// accept path after their own checks.
        /// </summary>
        protected readonly ICurryingVisitor<TState> _nextVisitor;
        protected readonly Func<IRuntimeFunctionContext, TState, Int32, TState> _function;
        protected readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;

        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryInt(Func<IRuntimeFunctionContext, TState, Int32, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            _nextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, Int32 value)
        {
            // Only Int32 values reach processArgument here. The returned state carries
            // _nextVisitor, which may be null.
            return new CurryState<TState>(_function.Invoke(context, state, value), _nextVisitor);
        }

        /// <inheritdoc/>
        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            // returnResult is called whether or not an integer was ever accepted. It must
            // therefore handle a state that was never touched.
            return _resultFunc.Invoke(context, state);
        }
    }
}
