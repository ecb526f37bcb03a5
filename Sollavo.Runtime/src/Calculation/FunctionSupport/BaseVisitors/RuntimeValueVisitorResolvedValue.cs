namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Structure.Forms;

    /// <summary>
    /// Passes single values from references to the given methods in the visitor.
    /// </summary>
    /// <typeparam name="TContext">
    /// Context</typeparam>
    /// <typeparam name="TResult">
    /// Result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorResolvedValue<TContext, TResult> : RuntimeValueVisitorResolvedBase<TContext, TResult>
        where TContext : IRuntimeValueContext
    {
        /// <summary>
        /// When we have a range reference
        /// But if we are expecting a single value we expect to encounter an invalid value / named value error
        /// </summary>
        protected override TResult VisitCellRange(TContext context, ISheet sheet, MatrixRange range)
        {
            // A whole range cannot supply one value, so every typed single-value visitor gets a
            // value error here.
            return this.Visit(context, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// So when we encounter a matrix cell reference we dereference it - see if it yields from a cell on the sheet
        /// - when we receive a cell we just follow it's variant to another matrix reference or a value
        /// - we may encounter a formula that gives back the value error or some circular reference error
        /// - when we encounter an array value we follow it - may be in a cell reference, may be array formula
        /// </summary>
        protected override TResult VisitMatrixCell(TContext context, ICell matrixCell)
        {
            // The cell's stored value is dispatched again, so a cell holding an error, array or
            // reference is handled by the matching overload.
            return matrixCell.Value.Variant.Accept(context, this);
        }

        /// <summary>
        /// When we have a missing cell then we have the same semantics as an excel empty value. if we require an actual value then this function will get called
        /// this means some ranges will become empty when they are created.
        /// </summary>
        protected override TResult VisitMissingMatrixCell(TContext context, ISheet sheet, MatrixPos pos)
        {
            // A missing cell is treated exactly like an empty value, so it reads as 0, false or an
            // empty string in the typed variants.
            return this.VisitSpecial(context, VariantTypeCode.Empty);
        }
    }
}
