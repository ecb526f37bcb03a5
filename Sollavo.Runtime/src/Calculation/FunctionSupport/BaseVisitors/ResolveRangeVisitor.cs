/*
 * Reduces a reference value to a sheet and range pair in RangeState. A range keeps its sheet and
 * bounds, and a single cell, present or missing, becomes a one-cell range on its sheet.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    public class ResolveRangeVisitor : RuntimeValueVisitorResolvedBase<IRuntimeValueContext, RangeState>
    {
        public static RangeState Resolve(IRuntimeValueContext context, Variant value)
        {
            return value.Accept(context, Visitor);
        }

        /// <summary>
        /// Splits the RangeState into its parts. For an error value the sheet comes back null and
        /// the range is MatrixRange.InvalidRange, which callers can test.
        /// </summary>
        public static Core.Matrix.MatrixRange Resolve(IRuntimeValueContext context, Variant value, out ISheet sheet)
        {
            var rangeState = value.Accept(context, Visitor);
            sheet = rangeState.Sheet;
            return rangeState.Range;
        }

        public static IRuntimeValueVisitor<IRuntimeValueContext, RangeState> Visitor = new ResolveRangeVisitor();

        public override RangeState Visit(IRuntimeValueContext context, CalcValueError value)
        {
            return new RangeState {Range = Core.Matrix.MatrixRange.InvalidRange, Sheet = null};
        }

        protected override RangeState VisitCellRange(IRuntimeValueContext context, ISheet sheet, Core.Matrix.MatrixRange range)
        {
            return new RangeState { Range = range, Sheet = sheet };
        }

        protected override RangeState VisitMatrixCell(IRuntimeValueContext context, ICell matrixCell)
        {
            return new RangeState { Range = matrixCell.Position.AsRange(), Sheet = matrixCell.Sheet };
        }

        /// <summary>
        /// A position with no stored cell still yields its one-cell range, so empty cells can be
        /// used as references.
        /// </summary>
        protected override RangeState VisitMissingMatrixCell(IRuntimeValueContext context, ISheet sheet, Core.Matrix.MatrixPos pos)
        {
            return new RangeState { Range = pos.AsRange(), Sheet = sheet };
        }
    }
}
