using System;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// This fixes the state as Tuple&lt;T1, T2&gt;. Tuple is immutable, so processArgument must
    /// return a new tuple instead of changing the one it gets.
    /// </summary>
    public class CurryInt<T1, T2> : CurryInt<Tuple<T1, T2>>
    {
        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryInt(Func<IRuntimeFunctionContext, Tuple<T1, T2>, Int32, Tuple<T1, T2>> processArgument, Func<IRuntimeFunctionContext, Tuple<T1, T2>, Variant> returnResult, ICurryingVisitor<Tuple<T1, T2>> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }
    }
}
