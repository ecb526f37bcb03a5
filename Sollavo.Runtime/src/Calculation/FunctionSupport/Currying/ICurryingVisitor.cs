/*
 * RangeState pairs a sheet with a matrix range. ICurryingVisitor is both a runtime function and a
 * stateful value visitor whose results are CurryState values, and GetResult turns a final state
 * into the Variant answer.
 */
using System;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Functions;
using Sollavo.Runtime.Calculation.Values;

using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public struct RangeState
    {
        public ISheet Sheet;

        public MatrixRange Range;
    }

    public interface ICurryingVisitor<TState> : IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, CurryState<TState>>, IRuntimeFunction
    {
        Variant GetResult( IRuntimeFunctionContext context, TState state );
    }
}
