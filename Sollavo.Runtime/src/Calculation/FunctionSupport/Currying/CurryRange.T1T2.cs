using System;

using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a range of values is required.
    /// </summary>
    public class CurryRange<T1, T2> : CurryRange<Tuple<T1, T2>>
    {
        /// <param name="processArgument">Called upon accepting required value(s).</param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryRange(Func<IRuntimeFunctionContext, Tuple<T1, T2>, ISheet, MatrixRange, Tuple<T1, T2>> processArgument, Func<IRuntimeFunctionContext, Tuple<T1, T2>, Variant> returnResult, ICurryingVisitor<Tuple<T1, T2>> nextVisitor)
            : base(processArgument, returnResult, nextVisitor)
        {
        }
    }
}
