namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Structure.Forms;

    /// <summary>
    /// Passes single values from refernces to the given methods in the state.
    /// </summary>
    /// <typeparam name="TContext">
    /// Context.
    /// </typeparam>
    /// <typeparam name="TState">
    /// State.
    /// </typeparam>
    /// <typeparam name="TResult">
    /// Result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorWithStateResolvedValue<TContext, TState, TResult> : RuntimeValueVisitorWithStateResolvedBase<TContext, TState, TResult>
        where TContext : IRuntimeValueContext
    {
        /// <summary>
        /// When we have a range reference
        /// But if we are expecting a single value we expect to encounter an invalid value / named value error
        /// </summary>
        protected override TResult VisitCellRange(TContext context, TState state, ISheet sheet, MatrixRange range)
        {
            // A range cannot be reduced to one value here, so every typed single-value visitor
            // reports a value error.
            return this.Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// So when we encounter a matrix cell reference we dereference it - see if it yields from a cell on the sheet
        /// - when we receive a cell we just follow it's variant to another matrix reference or a value
        /// - we may encounter a formula that gives back the value error or some circular reference error
        /// - when we encounter an array value we follow it - may be in a cell reference, may be array formula
        /// </summary>
        protected override TResult VisitMatrixCell(TContext context, TState state, ICell matrixCell)
        {
            // Re-dispatches the cell's stored variant with the same state, so errors, arrays and
            // further references each go to their own overload.
            return matrixCell.Value.Accept(context, state, this);
        }

        /// <summary>
        /// When we have a missing cell then we have the same sementics as an excel empty value. if we require an actual value then this function will get called
        /// this means some ranges will become empty when they are created.
        /// </summary>
        protected override TResult VisitMissingMatrixCell(TContext context, TState state, ISheet sheet, MatrixPos pos)
        {
            // A missing cell behaves exactly like an empty one and becomes 0, false or an empty
            // string in the typed subclasses.
            return this.VisitSpecial(context, state, VariantTypeCode.Empty);
        }
    }
}
