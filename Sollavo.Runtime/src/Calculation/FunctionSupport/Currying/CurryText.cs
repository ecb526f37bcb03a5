using System;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a specific type of text is required.
    /// </summary>
    public class CurryText<TState> : CurryingVisitorResolvedText<TState>
    {
        /// <summary>
        /// This may be null. It is returned with every accepted text value.
        /// </summary>
        private readonly ICurryingVisitor<TState> _nextVisitor;
        private readonly Func<IRuntimeFunctionContext, TState, String, TState> _function;
        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;

        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="argumentMissingResult">Called when expected argument is missing.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryText(Func<IRuntimeFunctionContext, TState, String, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> argumentMissingResult, ICurryingVisitor<TState> nextVisitor)
        {
            _nextVisitor = nextVisitor;
            // Despite its parameter name, GetResult always returns this delegate, whether or not
            // text was received.
            _resultFunc = argumentMissingResult;
            _function = processArgument;
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, String value)
        {
            // Every value converted by CurryingVisitorResolvedText ends up here. For example, a
            // missing argument arrives as "" and true arrives as "TRUE".
            return new CurryState<TState>(_function.Invoke(context, state, value), _nextVisitor);
        }

        /// <inheritdoc/>
        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            return _resultFunc.Invoke(context, state);
        }
    }
}
