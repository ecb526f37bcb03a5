using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a specific type of value is required.
    /// </summary>
    public class CurryIntSpecial<T1, T2> : CurryIntSpecial<Tuple<T1, T2>>
    {
        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryIntSpecial(Func<IRuntimeFunctionContext, Tuple<T1, T2>, Int32, Tuple<T1, T2>> processArgument, Func<IRuntimeFunctionContext, Tuple<T1, T2>, Variant> returnResult, ICurryingVisitor<Tuple<T1, T2>> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }
    }
}
