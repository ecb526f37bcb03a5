using System;

using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> where a range of values is required.
    /// </summary>
    public class CurryRange<TState> : CurryingVisitorResolvedValue<TState>
    {
        /// <summary>
        /// This may be null. A null next visitor keeps the current visitor when range cells are
        /// iterated.
        /// </summary>
        protected readonly ICurryingVisitor<TState> NextVisitor;
        private readonly Func<IRuntimeFunctionContext, TState, ISheet, MatrixRange, TState> _function;
        private readonly Func<IRuntimeFunctionContext, TState, Variant> _resultFunc;

        /// <param name="processArgument">Called upon accepting required value(s).</param>
        /// <param name="returnResult">Called to determine the result of the function.</param>
        /// <param name="nextVisitor">The next visitor to obtain from <see cref="CurryState{TState}"/> result. This can be chained to transition between different levels of a function.</param>
        public CurryRange(Func<IRuntimeFunctionContext, TState, ISheet, MatrixRange, TState> processArgument, Func<IRuntimeFunctionContext, TState, Variant> returnResult, ICurryingVisitor<TState> nextVisitor)
        {
            NextVisitor = nextVisitor;
            _resultFunc = returnResult;
            _function = processArgument;
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitCellRange(IRuntimeFunctionContext context, TState state, ISheet sheet, MatrixRange range)
        {
            // The range is handed over whole, not cell by cell. The inherited
            // CellRangeVisitAllowed check does not apply here.
            return new CurryState<TState>(_function.Invoke(context, state, sheet, range), NextVisitor);
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitMatrixCell(IRuntimeFunctionContext context, TState state, ICell matrixCell)
        {
            // A single matrix cell becomes a one-cell range on its parent sheet, so
            // processArgument always receives a sheet and a range.
            return new CurryState<TState>(_function.Invoke(context, state, matrixCell.Sheet, matrixCell.Position.AsRange()), NextVisitor);
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitMissingMatrixCell(IRuntimeFunctionContext context, TState state, ISheet sheet, MatrixPos pos)
        {
            // A missing cell becomes a one-cell range at pos instead of an empty reference, so
            // processArgument can still address the position.
            return new CurryState<TState>(_function.Invoke(context, state, sheet, pos.AsRange()), NextVisitor);
        }

        /// <inheritdoc/>
        public override Variant GetResult(IRuntimeFunctionContext context, TState state)
        {
            // Called for the final result no matter how many ranges were accepted.
            return _resultFunc.Invoke(context, state);
        }
    }
}
