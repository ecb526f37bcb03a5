/*
 * Stateful counterpart of the reference-resolving visitor: each IReference reaching it becomes a
 * concrete value, a cell, a missing-cell position or a CalcValueError before a derived visitor
 * sees it. The caller's state is passed along unchanged on every hop. Visit(IReference) switches
 * on ReferenceType. Simple references go through the context's ReferenceResolver, range and cell
 * references find their sheet through their own ref object or FunctionContext.ResolveId, and
 * indirect references recurse. Derived classes supply the three abstract callbacks and override
 * the typed overloads, whose defaults report InvalidValue.
 */
namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
    using System;

    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.Reference;
    using Sollavo.Runtime.Calculation.Values;
    using Sollavo.Runtime.Calculation.Values.Arrays;
    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Runtime.Structure.Forms.Active.Standard;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Wrapper class to remove reference.IsResolved checks.
    /// </summary>
    /// <typeparam name="TContext">
    /// The type of context.
    /// </typeparam>
    /// <typeparam name="TState">
    /// The type of state.
    /// </typeparam>
    /// <typeparam name="TResult">
    /// The type of result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorWithStateResolvedBase<TContext, TState, TResult> : RuntimeValueVisitorWithStateBase<TContext, TState, TResult>
        where TContext : IRuntimeValueContext
    {
        /// <summary>
        /// Visit when we have a cell range.
        /// </summary>
        protected abstract TResult VisitCellRange(TContext context, TState state, ISheet sheet, MatrixRange range);

        /// <summary>
        /// Visit when we have a reference to a cell.
        /// </summary>
        protected abstract TResult VisitMatrixCell(TContext context, TState state, ICell matrixCell);

        /// <summary>
        /// Visit when we have a reference to a cell that does not exist.
        /// </summary>
        protected abstract TResult VisitMissingMatrixCell(TContext context, TState state, ISheet sheet, MatrixPos pos);

        public override TResult Visit(TContext context, TState state, IReference reference)
        {
            // Each tag needs the reference to implement the matching interface for the as cast; an
            // unknown tag throws ArgumentOutOfRangeException rather than yielding an error value.
            return reference.ReferenceType switch
            {
                ReferenceType.Simple => this.VisitSimpleReference(context, state, reference),
                ReferenceType.Indirect => this.VisitIndirectReference(context, state, reference as IHasIndirectReference),
                ReferenceType.MatrixCell => this.VisitMatrixCellReference(context, state, reference as IMatrixCellReference),
                ReferenceType.MatrixRange => this.VisitMatrixRangeReference(context, state, reference as IMatrixRangeReference),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        protected virtual TResult VisitSimpleReference(TContext context, TState state, IReference reference)
        {
            // The resolved Variant is dispatched back into this visitor with the same state; a
            // failed resolve becomes InvalidReference.
            if (context.ReferenceResolver.TryResolveToValue(reference, out Variant variant))
            {
                return RuntimeValueProxy.Accept(context, state, variant, this);
            }

            return this.Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual TResult VisitMatrixRangeReference(TContext context, TState state, IMatrixRangeReference reference)
        {
            // A RangeReference carries its SheetRef directly; other implementations are looked up
            // by uniform id, and any result that is not a SheetRef becomes null.
            var sheetRef = reference is RangeReference rangeReference
                ? rangeReference.Sheet
                : context.FunctionContext.ResolveId(reference.ReferenceUniformId) as SheetRef;

            // A missing lookup and a SheetRef with no live sheet object both end as
            // InvalidReference.
            if (null != sheetRef && sheetRef.HasObject)
            {
                return this.VisitCellRange(context, state, sheetRef.Object, reference.Range);
            }

            return this.Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual TResult VisitMatrixCellReference(TContext context, TState state, IMatrixCellReference reference)
        {
            var cellRef = reference is CellReference cellReference
                ? cellReference.CellRef
                : context.FunctionContext.ResolveId(reference.ReferenceUniformId) as MatrixCellRef;

            // Only the owning sheet must exist; an absent cell still yields a visit carrying the
            // sheet and the reference's position.
            if (null != cellRef && cellRef.Owner.HasObject)
            {
                return cellRef.HasObject
                    ? this.VisitMatrixCell(context, state, cellRef.Object)
                    : this.VisitMissingMatrixCell(context, state, cellRef.Owner.Object, reference.Position);
            }

            return this.Visit(context, state, CalcValueError.InvalidReference);
        }

        protected virtual TResult VisitIndirectReference(TContext context, TState state, IHasIndirectReference hasIndirectReference)
        {
            var indirectRef = hasIndirectReference.IndirectReference;
            // Indirect references recurse with the same state until a direct reference is met; a
            // null target reports InvalidName.
            if (null != indirectRef)
            {
                return this.Visit(context, state, indirectRef);
            }

            return this.Visit(context, state, CalcValueError.InvalidName);
        }

        public override TResult Visit(TContext context, TState state, IValueArrayRef value)
        {
            // The array reference is followed to its final value, which re-enters this visitor
            // with the unchanged state.
            return value.FollowRefsToValue().Accept(context, state, this);
        }
    }
}
