/*
 * Routes reference arguments to handlers by reference kind, for visitors that take cell and range
 * references as ranges rather than as resolved values. Simple references are resolved to a value
 * and dispatched again. Indirect references are followed to their target. Single cells are
 * rewritten as one-cell ranges, so a cell or a range that is found ends in the abstract
 * VisitMatrixRangeReference.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public abstract class CurryingVisitorRangeReference<TState> : CurryingVisitorBase<TState>
    {
        protected abstract CurryState<TState> VisitMatrixRangeReference(
            IRuntimeFunctionContext context, TState state, IMatrixRangeReference reference);

        /// <summary>
        /// A reference type outside the four handled kinds throws ArgumentOutOfRangeException
        /// instead of producing an error value.
        /// </summary>
        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference reference)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                    return VisitSimpleReference(context, state, reference);
                case ReferenceType.Indirect:
                    return VisitIndirectReference(context, state, reference as IHasIndirectReference);
                case ReferenceType.MatrixCell:
                    return VisitMatrixCellReference(context, state, reference as IMatrixCellReference);
                case ReferenceType.MatrixRange:
                    return VisitMatrixRangeReference(context, state, reference as IMatrixRangeReference);
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        protected virtual CurryState<TState> VisitSimpleReference(IRuntimeFunctionContext context, TState state,
            IReference reference)
        {
            Variant refValue;
            // The resolved value is dispatched again to this visitor; a failed resolution becomes
            // InvalidReference.
            if (context.ReferenceResolver.TryResolveToValue(reference, out refValue))
            {
                return RuntimeValueProxy.Accept(context, state, refValue, this);
            }

            return Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual CurryState<TState> VisitMatrixCellReference(IRuntimeFunctionContext context, TState state,
            IMatrixCellReference reference)
        {
            var cellReference = reference as CellReference;
            // Uses the cell held by a CellReference directly and otherwise resolves the
            // reference's uniform id, which gives null when the id does not name a MatrixCellRef.
            var cell = cellReference == null
                ? context.FunctionContext.ResolveId(reference.ReferenceUniformId) as MatrixCellRef
                : cellReference.CellRef;

            if (cell != null)
            {
                var rangeReference = new RangeReference(cell.Owner);
                // Builds a range whose start and end are both the cell's position, passing the row
                // and column absolute flags once for each corner, so a cell with an absolute row
                // yields a range whose start and end rows are both absolute.
                rangeReference.Position = new CellRangeWithAbsoluteInformation(
                    reference.Position.AsRange(),
                    reference.RowIsAbsolute,
                    reference.ColumnIsAbsolute,
                    reference.RowIsAbsolute,
                    reference.ColumnIsAbsolute);

                return VisitMatrixRangeReference(context, state, rangeReference);
            }

            return Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual CurryState<TState> VisitIndirectReference(IRuntimeFunctionContext context, TState state,
            IHasIndirectReference hasIndirectReference)
        {
            // A non-null target goes back through Visit, so a chain of indirect references is
            // followed until it reaches another kind; a null target gives InvalidName.
            var refValue = hasIndirectReference.IndirectReference;

            if (refValue != null)
            {
                return Visit(context, state, refValue);
            }

            return Visit(context, state, CalcValueError.InvalidName);
        }
    }
}
