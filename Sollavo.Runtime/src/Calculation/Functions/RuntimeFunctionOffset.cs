/*
 * Builds a new cell or range reference by shifting a starting range and, if asked, resizing it.
 * The constructor chains one curried handler per argument, in the order reference, row offset,
 * column offset, height and width. Each handler returns a fresh RangeState, and ReturnResult turns
 * the final state into a reference value. The row and column offsets are required, but the call
 * may end after the column offset or after the height.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(78)]
    public class RuntimeFunctionOffset : CurryRangeState<RangeState>, IRuntimeFunction
    {
        public RuntimeFunctionOffset() : base(CurryArgument.Assign, CurryResult.InvalidValue,
            new CurryInt<RangeState>(ProcessRow, CurryResult.InvalidValue,
            new CurryInt<RangeState>(ProcessCol, CurryResult.InvalidValue,
            new CurryInt<RangeState>(ProcessHeight, ReturnResult,
            new CurryInt<RangeState>(ProcessWidth, ReturnResult, CurryVisitor.CalculatedReturn<RangeState>(ReturnResult)))))) { }

        private static RangeState ProcessRow(IRuntimeFunctionContext context, RangeState state, int rowOffset) { return new RangeState { Sheet = state.Sheet, Range = state.Range.Offset(rowOffset, 0) }; }
        private static RangeState ProcessCol(IRuntimeFunctionContext context, RangeState state, int colOffset) { return new RangeState { Sheet = state.Sheet, Range = state.Range.Offset(0, colOffset)}; }
        /// <summary>
        /// Height keeps the top-left cell and column count of the range that has already been
        /// shifted. A range of 3 rows and 2 columns given height 5 becomes 5 rows by 2 columns
        /// anchored at the same corner.
        /// </summary>
        private static RangeState ProcessHeight(IRuntimeFunctionContext context, RangeState state, int height) { return new RangeState { Sheet = state.Sheet, Range = MatrixRange.Create(state.Range.Cell1, state.Range.NumCols, height)}; }
        private static RangeState ProcessWidth(IRuntimeFunctionContext context, RangeState state, int width) { return new RangeState { Sheet = state.Sheet, Range = MatrixRange.Create(state.Range.Cell1, width, state.Range.NumRows)}; }
        
        private static Variant ReturnResult(IRuntimeFunctionContext context, RangeState state)
        {
            MatrixRange range = state.Range;
            ISheet sheet = state.Sheet;

            // The result is refused when the range is flagged invalid or reaches outside the
            // sheet's cells.
            if (range.Invalid || !sheet.SpreadsheetCells.Range.Contains(range)) { return RuntimeValueProxy.RuntimeErrorInvalidValue; }
            // A one-cell result becomes a matrix cell reference and anything larger becomes a
            // range reference. Both point at the same sheet.
            IReference reference = range.IsSingleCell
                ? sheet.Formset.ReferenceCreator.CreateMatrixCellReference(sheet.UniformId, sheet.UniformId, range.Cell1, true, true)
                : sheet.Formset.ReferenceCreator.CreateRangeReference(sheet.UniformId, sheet.UniformId, range, true, true, true, true);
            // The reference is recorded with the context as an indirect reference before it is
            // wrapped as the returned value.
            context.AddIndirectReference(reference);

            return RuntimeValueProxy.Proxy.CreateValue(reference);
        }
    }
}
