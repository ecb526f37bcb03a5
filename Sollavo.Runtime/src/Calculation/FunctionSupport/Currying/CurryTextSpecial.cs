using System;

using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// This is CurryText, except that every error argument is normalised to InvalidValue.
    /// </summary>
    public class CurryTextSpecial<TState> : CurryText<TState>
    {
        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="argumentMissingResult">Called when expected argument is missing.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryTextSpecial(Func<IRuntimeFunctionContext, TState, String, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> argumentMissingResult, ICurryingVisitor<TState> nextVisitor)
            : base(processArgument, argumentMissingResult, nextVisitor)
        {
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            // The specific error kind is dropped, and InvalidValue goes to the inherited error
            // handling.
            return base.Visit(context, state, CalcValueError.InvalidValue);
        }
    }
}
