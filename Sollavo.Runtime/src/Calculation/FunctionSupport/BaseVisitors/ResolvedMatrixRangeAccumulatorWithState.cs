using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    /// <summary>
    /// This visitor visits each matrix cell in a range, resolves the cell's value with the value visitor and
    /// uses the accumulator to combine each cells value with the accumulated state.
    /// Error values are handed to the accumulator as they are.
    /// 
    /// For function invocations such as SUMPRODUCT and SUMSQ the general handling of arrays and ranges is required. The ranges
    /// can contain non numeric data such as null, empty, false or true, or string values and errors.
    /// 
    /// <quote source="https://support.microsoft.com/en-us/office/sumsq-function-b03d1dfb-8e54-488d-a2de-638afccd78d5">
    /// If any of the array elements used in the calculation are errors or text that cannot be translated into numbers, 
    /// you'll get an error. If this isn't the desired result, use the IFERROR or ISNUMBER function to account for those errors in 
    /// the values. If the array element is a nonnumerical text value that can be translated into a number, SUMSQ() translates 
    /// the text value into a number. 
    /// 
    /// https://support.microsoft.com/en-us/office/sumproduct-function-16753e75-9f68-4874-94ac-2aba532ae97d 
    /// The SUMPRODUCT function treats array entries that aren't numeric as if they were 0.
    /// 
    /// https://support.office.com/en-us/article/sum-function-043e1c7d-7726-4e80-8f32-07b23e057f89
    /// Empty cell references, text, and logical values in the array or reference are ignored;
    /// 
    /// https://support.microsoft.com/en-us/office/average-function-047bac88-d466-426c-a32b-8f33eb960cf6
    /// Empty cells, logical values, or text in the array or reference are ignored. However, cells with the value zero are included.   
    /// </quote>
    /// 
    /// Missing matrix cells are empty cells; they are skipped and leave the accumulated state unchanged.
    /// </summary>
    public class ResolvedMatrixRangeAccumulatorWithState<TContext, TState> : RuntimeValueVisitorWithStateResolvedBase<TContext, TState, TState> 
        where TContext : IRuntimeValueContext
    {
        /// <summary>
        /// Each cell value is first turned into a Variant by this visitor, and the accumulator then
        /// folds that Variant into the state.
        /// </summary>
        private readonly IRuntimeValueVisitorWithState<TContext, TState, Variant> _valueVisitor;
        private readonly IAccumulatorWithState<TContext, TState, Variant> _accumulator;

        public ResolvedMatrixRangeAccumulatorWithState(
            IRuntimeValueVisitorWithState<TContext, TState, Variant> valueVisitor,
            IAccumulatorWithState<TContext, TState, Variant> accumulator)
        {
            _valueVisitor = valueVisitor;
            _accumulator = accumulator;
        }

        /// <summary>
        /// Only the cells returned by ItemsInRange are visited, and the state is threaded through
        /// them in order, so a range with no stored cells returns the incoming state unchanged.
        /// </summary>
        protected override TState VisitCellRange(TContext context, TState state, ISheet sheet, MatrixRange range)
        {
            var slots = sheet.SpreadsheetCells.ItemsInRange(range);
            var matrixState = state;
            foreach (var slot in slots)
            {
                matrixState = VisitMatrixCell(context, matrixState, slot);
            }
            return matrixState;
        }

        protected override TState VisitMatrixCell(TContext context, TState state, ICell matrixCell)
        {
            // The value visitor gets the current state as well, so how a value is converted can
            // depend on what has been accumulated so far.
            var visitedValue = matrixCell.Value.Accept(context, state, _valueVisitor);
            return _accumulator.Accumulate(context, state, visitedValue);
        }

        /// <summary>
        /// Returning the state untouched is what makes AVERAGE-style counts leave empty cells out,
        /// while a stored 0 is still counted.
        /// </summary>
        protected override TState VisitMissingMatrixCell(TContext context, TState state, ISheet sheet, MatrixPos pos)
        {
            // this is an empty cell, which by default will be ignored as in normal sum functions. It does not result in a 0 element!
            // see https://support.microsoft.com/en-us/office/average-function-047bac88-d466-426c-a32b-8f33eb960cf6 here 0 (false) and empty cells are handled differently.
            return state;
        }

        public override TState Visit(TContext context, TState state, CalcValueError value)
        {
            // Errors are not converted; they are wrapped and passed on so the accumulator decides
            // whether an error spreads to the result.
            return _accumulator.Accumulate(context, state, RuntimeValueProxy.Proxy.CreateValue(value));
        }

        /// <summary>
        /// Public entry point, so callers can fold a known sheet range without a range Variant.
        /// </summary>
        public TState VisitRange(TContext context, TState state, ISheet sheet, MatrixRange range)
        {
            return VisitCellRange(context, state, sheet, range);
        }
    }
}
