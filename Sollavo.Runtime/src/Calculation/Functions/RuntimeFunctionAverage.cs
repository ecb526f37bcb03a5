/*
 * Computes an arithmetic mean by adding each visited argument to a running sum and count in
 * DoubleAggregatorState, then dividing once at the end.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(5)]
    public class RuntimeFunctionAverage : DoubleAggregatorBase, IRuntimeFunction
    {
        /// <summary>
        /// A boolean counts as 1 or 0 only when it is given directly. Booleans inside a range, or
        /// met during elementwise array evaluation, are skipped, so AVERAGE(TRUE, 3) gives 2.
        /// </summary>
        public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, bool value)
        {
            if (!state.InRange && !context.InElementwiseArrayEvaluation) { state.Count++; state.Value += value ? 1 : 0; }
            return CurryState.Create(state, this);
        }

        public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, string value) { return CurryState.Create(state, this); }
        public override CurryState<DoubleAggregatorState> Visit(IRuntimeFunctionContext context, DoubleAggregatorState state, double value) { state.Count++; state.Value += value; return CurryState.Create(state, this); }
        /// <summary>
        /// Text adds nothing, as the string Visit shows. Arguments that are all text therefore
        /// leave Count at zero and give the divide-by-zero error.
        /// </summary>
        public override Variant GetResult(IRuntimeFunctionContext context, DoubleAggregatorState state) { return state.Count == 0 ? RuntimeValueProxy.RuntimeErrorDivideByZero : RuntimeValueProxy.Create(state.Value / state.Count); }
    }
}
