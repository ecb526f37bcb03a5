using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a specific type of value is required.
    /// </summary>
    public class CurryIntSpecial<TState> : CurryInt<TState>
    {
        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryIntSpecial(Func<IRuntimeFunctionContext, TState, Int32, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }

        /// <inheritdoc/>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
        {
            // Any error, whatever its kind, is replaced by InvalidValue before the inherited error
            // handling runs. The original error kind is lost.
            return base.Visit(context, state, CalcValueError.InvalidValue);
        }
    }
}
