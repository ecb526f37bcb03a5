using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active.Standard;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    /// <summary>Visitor that resolves references and returns the first 'single' value (not a range or array)</summary>
    public class ResolveValueVisitor : ReturnStateVisitor<IRuntimeFunctionContext, Variant>
    {
        /// <summary>Standard visitor</summary>
        public static IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> Visitor =
            new ResolveValueVisitor();

        /// <summary>Visitor that returns empty on invalid references/names instead of an error.</summary>
        public static IRuntimeValueVisitorWithState<IRuntimeFunctionContext, Variant, Variant> VisitorEmptyOnBadRef =
            new ResolveValueVisitor(true);

        private readonly bool _returnEmptyOnBadReference;

        public ResolveValueVisitor(bool returnEmptyOnBadReference = false)
        {
            _returnEmptyOnBadReference = returnEmptyOnBadReference;
        }

        /// <summary>
        /// Static helper for Accept on a variant, returning the single variant value, (or error)
        /// </summary>
        public static Variant Resolve(IRuntimeFunctionContext context, Variant value, bool returnEmptyOnBadReference = false)
        {
            // The value is passed as its own state, so any type the visitor does not override
            // comes back unchanged as the resolved value.
            return value.Accept(context, value, returnEmptyOnBadReference ? VisitorEmptyOnBadRef : Visitor);
        }

        public override Variant Visit(IRuntimeFunctionContext context, Variant state, ICellDataArray value)
        {
            // Cell data arrays resolve through their value array, which the base returns unchanged
            // as state.
            return Visit(context, state, value.ValueArray);
        }

        public override Variant Visit(IRuntimeFunctionContext context, Variant state, IReference reference)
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
                    // Any new ReferenceType value must get a case here or resolving it throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Simple references - defined names and lasso designators resolve to values/arrays which we just
        /// visit again to grab. If this Visit is overridden to "resolve" further refs types, the derived
        /// class should call this method if it needs to resolve any sort of reference to a value.
        /// </summary>
        protected virtual Variant VisitSimpleReference(IRuntimeFunctionContext context, Variant state, IReference reference)
        {
            // The resolved value is visited again with itself as state, so a name pointing at
            // another reference keeps resolving until it reaches a plain value.
            if (context.ReferenceResolver.TryResolveToValue(reference, out Variant refValue))
            {
                return RuntimeValueProxy.Accept(context, refValue, refValue, this);
            }

            return InvalidReferenceResult();
        }

        /// <summary>
        /// Deals with ranges as appropriate. Default implementation returns an error value.
        /// </summary>
        protected virtual Variant VisitMatrixRangeReference(IRuntimeFunctionContext context, Variant state,
            IMatrixRangeReference reference)
        {
            // Ranges are not single values, so by default they resolve to an invalid-value error.
            // Derived visitors override this to pick a cell.
            return Visit(context, state, CalcValueError.InvalidValue);
        }

        /// <summary>
        /// Deals with special case cell matrix reference types that represent a cell in a cell matrix.
        /// Default implementation visits the actual value in the cell, or returns an error if
        /// one is not found (and returnEmptyOnBadReference = false).
        /// </summary>
        protected virtual Variant VisitMatrixCellReference(IRuntimeFunctionContext context, Variant state,
            IMatrixCellReference reference)
        {
            // old refs can do a cheaper lookup
            var oldRef = reference as CellReference;
            // If the looked-up id is not a MatrixCellRef, the cast gives null and the reference is
            // reported as invalid.
            var matrixRef = oldRef == null 
                ? context.FunctionContext.ResolveId(reference.ReferenceUniformId) as MatrixCellRef 
                : oldRef.CellRef;

            // The owning sheet must exist. A missing owner is a bad reference, but a missing cell
            // on an existing sheet counts as empty.
            if (matrixRef == null || !matrixRef.Owner.HasObject)
            {
                return InvalidReferenceResult();
            }

            return matrixRef.HasObject
                ? VisitMatrixCell(context, state, matrixRef.Object)
                : VisitMissingMatrixCell(context, state, matrixRef.Owner.Object, reference.Position);
        }

        public virtual Variant InvalidNameResult()
        {
            // With the empty-on-bad-reference option, bad names give Empty, so functions such as
            // sums can ignore them instead of propagating an error.
            return _returnEmptyOnBadReference ? RuntimeValueProxy.Empty : RuntimeValueProxy.RuntimeErrorInvalidName;
        }

        public virtual Variant InvalidReferenceResult()
        {
            return _returnEmptyOnBadReference ? RuntimeValueProxy.Empty : RuntimeValueProxy.RuntimeErrorInvalidReference;
        }

        /// <summary>Visits an indirect reference, if it has one. If not, returns the result
        /// of InvalidNameResult().</summary>
        protected virtual Variant VisitIndirectReference(IRuntimeFunctionContext context, Variant state,
            IHasIndirectReference hasIndirectReference)
        {
            var indirectReference = hasIndirectReference.IndirectReference;
            if (indirectReference != null)
            {
                // The target is visited again, so a chain of indirect references is followed to
                // its end.
                return Visit(context, state, indirectReference);
            }

            return InvalidNameResult();
        }

        public override Variant Visit(IRuntimeFunctionContext context, Variant state, IValueArrayRef value)
        {
            // State is replaced so the followed value becomes the default result for simple types.
            state = value.FollowRefsToValue();
            return state.Accept(context, state, this);
        }

        /// <summary>
        /// Default implementation visits the value inside the cell.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="state">State</param>
        /// <param name="matrixCell">Cell</param>
        protected virtual Variant VisitMatrixCell(IRuntimeFunctionContext context, Variant state, ICell matrixCell)
        {
            state = matrixCell.Value;
            // The cell's value becomes the state, so plain values come back as the cell's own
            // value, while references in the cell are resolved again.
            return state.Accept(context, state, this);
        }

        /// <summary>
        /// Handler for a missing cell via the a matrix cell reference. Default implementation visits
        /// an EmptyValue RuntimeValueProxy.
        /// </summary>
        protected virtual Variant VisitMissingMatrixCell(IRuntimeFunctionContext context, Variant state, ISheet sheet,
            MatrixPos pos)
        {
            state = RuntimeValueProxy.Empty;
            // State is set to Empty first, because VisitSpecial in the base returns state. An
            // override of VisitSpecial sees Empty as both state and result.
            return VisitSpecial(context, state, VariantTypeCode.Empty);
        }
    }
}
