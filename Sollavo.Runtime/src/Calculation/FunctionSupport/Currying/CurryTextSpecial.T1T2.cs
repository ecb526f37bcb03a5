using System;

using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a specific type of value is required.
    /// </summary>
    public class CurryTextSpecial<T1, T2> : CurryTextSpecial<Tuple<T1, T2>>
    {
        /// <param name="processArgument">
        /// Called upon accepting required value.
        /// Use this to determine if the value is valid and assign it to the state.
        /// </param>
        /// <param name="argumentMissingResult">Called when expected argument is missing.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryTextSpecial(Func<IRuntimeFunctionContext, Tuple<T1, T2>, String, Tuple<T1, T2>> processArgument, Func<IRuntimeFunctionContext, Tuple<T1, T2>, Variant> argumentMissingResult, ICurryingVisitor<Tuple<T1, T2>> nextVisitor)
            : base(processArgument, argumentMissingResult, nextVisitor)
        {
        }
    }
}
