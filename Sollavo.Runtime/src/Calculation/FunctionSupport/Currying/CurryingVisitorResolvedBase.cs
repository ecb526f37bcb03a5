/*
 * Resolves reference arguments down to sheets and cells and hands them to three abstract handlers.
 * One takes a cell range on a sheet, one an existing cell, and one a position on a sheet where no
 * cell object exists. Simple references are resolved to a value and dispatched again, and indirect
 * references are followed to their target. Value array references are followed to their value
 * before dispatch. A reference whose sheet or owning sheet can't be reached becomes an
 * InvalidReference error instead of reaching a handler.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    public abstract class CurryingVisitorResolvedBase<TState> : CurryingVisitorBase<TState>
    {
        protected abstract CurryState<TState> VisitCellRange(IRuntimeFunctionContext context, TState state,
            ISheet sheet,
            MatrixRange range);

        protected abstract CurryState<TState> VisitMatrixCell(IRuntimeFunctionContext context, TState state,
            ICell matrixCell);

        protected abstract CurryState<TState> VisitMissingMatrixCell(IRuntimeFunctionContext context, TState state,
            ISheet sheet,
            MatrixPos pos);

        public bool CellRangeVisitAllowed { get; set; }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference reference)
        {
            // Unknown reference kinds throw ArgumentOutOfRangeException.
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
            // A failed resolution yields InvalidReference; a resolved value is dispatched again to
            // this visitor.
            if (context.ReferenceResolver.TryResolveToValue(reference, out refValue))
            {
                return RuntimeValueProxy.Accept(context, state, refValue, this);
            }

            return Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual CurryState<TState> VisitMatrixRangeReference(IRuntimeFunctionContext context, TState state,
            IMatrixRangeReference reference)
        {
            var rangeReference = reference as RangeReference;
            // Takes the sheet straight from a RangeReference, otherwise from the uniform id, which
            // gives null if the id does not name a SheetRef.
            var sheet = rangeReference == null
                ? context.FunctionContext.ResolveId(reference.ReferenceUniformId) as SheetRef
                : rangeReference.Sheet;

            // A range is visited only when there is both a sheet handle and its loaded object.
            if (sheet != null && sheet.HasObject)
            {
                return VisitCellRange(context, state, sheet.Object, reference.Range);
            }

            return Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual CurryState<TState> VisitMatrixCellReference(IRuntimeFunctionContext context, TState state,
            IMatrixCellReference reference)
        {
            var cellReference = reference as CellReference;
            var cellRef = cellReference == null
                ? context.FunctionContext.ResolveId(reference.ReferenceUniformId) as MatrixCellRef
                : cellReference.CellRef;

            // The owning sheet must be loaded, but the cell itself may be absent; in that case the
            // handler gets the sheet and the reference's position instead of a cell.
            if (cellRef != null && cellRef.Owner.HasObject)
            {
                if (cellRef.HasObject)
                {
                    return VisitMatrixCell(context, state, cellRef.Object);
                }

                return VisitMissingMatrixCell(context, state, cellRef.Owner.Object, reference.Position);
            }

            return Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual CurryState<TState> VisitIndirectReference(IRuntimeFunctionContext context, TState state,
            IHasIndirectReference hasIndirectReference)
        {
            // Chains of indirect references are followed through Visit; a null target gives
            // InvalidName.
            var refValue = hasIndirectReference.IndirectReference;

            if (refValue != null)
            {
                return Visit(context, state, refValue);
            }

            return Visit(context, state, CalcValueError.InvalidName);
        }

        public override CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArrayRef value)
        {
            // Follows the chain of array references to a value and dispatches that value to this
            // visitor.
            return value.FollowRefsToValue().Accept(context, state, this);
        }
    }
}
