using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// An implementation of <see cref="ICurryingVisitor{TState}"/> which requires an <see cref="IReference"/>.
    /// Requires definitions for unsupported types such as <see cref="IMatrixCellReference"/>, etc.
    /// </summary>
    public abstract class CurryUnresolvedReference<TState> : CurryingVisitorUnresolvedReferenceBase<TState>
    {
        /// <summary>
        /// This may be null. It replaces the next visitor of a subtype handler that accepted the
        /// reference (one that returned this visitor); an error visitor it chose is kept.
        /// </summary>
        private readonly ICurryingVisitor<TState> _nextVisitor;
        private readonly Func<IRuntimeFunctionContext, TState, IReference, TState> _function;
        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;

        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        protected CurryUnresolvedReference(Func<IRuntimeFunctionContext, TState, IReference, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            _nextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference value)
        {
            // The dispatch runs the handler for the reference subtype. A handler that accepts the
            // reference returns this visitor; any other next visitor, such as an error, is kept.
            var newState = base.Visit(context, state, value);

            if (ReferenceEquals(newState.NextVisitor, this))
            {
                newState.NextVisitor = _nextVisitor;
                // processArgument receives the state returned by the subtype handler.
                newState.State = _function.Invoke(context, newState.State, value);
            }

            return newState;
        }

        /// <inheritdoc/>
        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            return _resultFunc.Invoke(context, state);
        }
    }
}
