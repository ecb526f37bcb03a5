using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A partial implementation of <see cref="ICurryingVisitor{TState}"/> for which
    /// there are no <see cref="IReference"/> type values.
    /// </summary>
    public abstract class CurryingVisitorResolvedValue<TState> : CurryingVisitorResolvedBase<TState>
    {
        /// <inheritdoc/>
        protected override CurryState<TState> VisitCellRange(IRuntimeFunctionContext context, TState state, ISheet sheet, MatrixRange range)
        {
            // Not all functions allow a SheetRange or MatrixRange to be passed as single argument.
            if (!CellRangeVisitAllowed)
                return Visit(context, state, CalcValueError.InvalidValue);

            // If the range has no cells, the incoming state is returned with this visitor as the
            // next one.
            CurryState<TState> curryState = new CurryState<TState>(state, this);
            ICurryingVisitor<TState> useVisitor = this;

            foreach (var cell in sheet.SpreadsheetCells.ItemsInRange(range))
            {
                curryState = cell.Value.Accept(context, curryState.State, useVisitor);
                // A cell's visit may hand over a new visitor, and the following cells go to that
                // one. A null next visitor keeps the current one.
                useVisitor = curryState.NextVisitor ?? useVisitor;
            }

            return curryState;
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitMatrixCell(IRuntimeFunctionContext context, TState state, ICell matrixCell)
        {
            // The value is visited by this same visitor, and the result is passed on without
            // change.
            return matrixCell.Value.Accept(context, state, this);
        }

        /// <inheritdoc/>
        protected override CurryState<TState> VisitMissingMatrixCell(IRuntimeFunctionContext context, TState state, ISheet sheet, MatrixPos pos)
        {
            // A matrix position that has no cell is treated the same as an empty cell reference.
            return VisitSpecial(context, state, VariantTypeCode.Empty);
        }
    }
}
