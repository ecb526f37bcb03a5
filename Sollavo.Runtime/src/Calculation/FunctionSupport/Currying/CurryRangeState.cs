using System;

using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a range of values is required.
    /// </summary>
    public class CurryRangeState<TState> : CurryingVisitorResolvedValue<TState>
    {
        /// <summary>
        /// This may be null. The same next visitor is used for every kind of range visit.
        /// </summary>
        protected readonly ICurryingVisitor<TState> NextVisitor;
        private readonly Func<IRuntimeFunctionContext, TState, RangeState, TState> _function;
        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;

        /// <param name="processArgument">Called upon accepting required value(s).</param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryRangeState(Func<IRuntimeFunctionContext, TState, RangeState, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            NextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitCellRange(IRuntimeFunctionContext context, TState state, ISheet sheet, MatrixRange range)
        {
            // The sheet and the range are passed together as one RangeState, built fresh on each
            // visit.
            return new CurryState<TState>(_function.Invoke(context, state, new RangeState { Sheet = sheet, Range = range }), NextVisitor);
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitMatrixCell(IRuntimeFunctionContext context, TState state, ICell matrixCell)
        {
            // A matrix cell is turned into a one-cell RangeState on its parent sheet, so all three
            // visit kinds give processArgument the same shape.
            return new CurryState<TState>(_function.Invoke(context, state, new RangeState { Sheet = matrixCell.Sheet, Range = matrixCell.Position.AsRange() }), NextVisitor);
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitMissingMatrixCell(IRuntimeFunctionContext context, TState state, ISheet sheet, MatrixPos pos)
        {
            // A missing cell still becomes a one-cell range at pos, not an empty value.
            return new CurryState<TState>(_function.Invoke(context, state, new RangeState { Sheet = sheet, Range = pos.AsRange() }), NextVisitor);
        }

        /// <inheritdoc/>
        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            // Called for the final result whether or not any range was accepted.
            return _resultFunc.Invoke(context, state);
        }
    }
}
