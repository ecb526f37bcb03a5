using System;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// This fixes the state as Tuple&lt;T1, T2, T3&gt;. Because Tuple is immutable, processArgument
    /// must return a new tuple for every accepted value.
    /// </summary>
    public class CurryInt<T1, T2, T3> : CurryInt<Tuple<T1, T2, T3>>
    {
        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryInt(Func<IRuntimeFunctionContext, Tuple<T1, T2, T3>, Int32, Tuple<T1, T2, T3>> processArgument, Func<IRuntimeFunctionContext, Tuple<T1, T2, T3>, Variant> returnResult, ICurryingVisitor<Tuple<T1, T2, T3>> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }
    }
}
