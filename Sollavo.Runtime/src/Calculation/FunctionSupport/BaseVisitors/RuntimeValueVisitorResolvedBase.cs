/*
 * Abstract visitor layer that turns each of the four kinds of IReference into a concrete value, a
 * cell or range callback, or a CalcValueError before a derived visitor sees it. Visit(IReference)
 * switches on ReferenceType. Simple references go through the context's ReferenceResolver, and
 * range and cell references find their sheet through their own ref object or through
 * FunctionContext.ResolveId. Indirect references recurse. Derived classes supply only the three
 * abstract callbacks and the typed value overloads.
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
    /// <typeparam name="TResult">
    /// The type of result.
    /// </typeparam>
    public abstract class RuntimeValueVisitorResolvedBase<TContext, TResult> : RuntimeValueVisitorBase<TContext, TResult>
        where TContext : IRuntimeValueContext
    {
        /// <summary>
        /// Called only once the sheet behind a range reference exists; the range from the reference
        /// is passed on unchanged.
        /// </summary>
        protected abstract TResult VisitCellRange(TContext context, ISheet sheet, MatrixRange range);

        protected abstract TResult VisitMatrixCell(TContext context, ICell matrixCell);

        /// <summary>
        /// Called when the owning sheet exists but holds no cell object at the position, so an
        /// empty position is kept apart from a missing sheet.
        /// </summary>
        protected abstract TResult VisitMissingMatrixCell(TContext context, ISheet sheet, MatrixPos pos);

        public override TResult Visit(TContext context, IReference reference)
        {
            // The ReferenceType tag picks both the handler and the as cast, so a reference must
            // implement the interface matching its tag. Any other tag throws
            // ArgumentOutOfRangeException rather than producing an error value.
            return reference.ReferenceType switch
            {
                ReferenceType.Simple => this.VisitSimpleReference(context, reference),
                ReferenceType.Indirect => this.VisitIndirectReference(context, reference as IHasIndirectReference),
                ReferenceType.MatrixCell => this.VisitMatrixCellReference(context, reference as IMatrixCellReference),
                ReferenceType.MatrixRange => this.VisitMatrixRangeReference(context, reference as IMatrixRangeReference),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        protected virtual TResult VisitSimpleReference(TContext context, IReference reference)
        {
            // On success the resolved Variant is dispatched back into this visitor's typed
            // overloads; a failed resolve becomes InvalidReference.
            if (context.ReferenceResolver.TryResolveToValue(reference, out Variant variant))
            {
                return RuntimeValueProxy.Accept(context, variant, this);
            }

            return this.Visit(context, CalcValueError.InvalidReference);
        }

        protected virtual TResult VisitMatrixRangeReference(TContext context, IMatrixRangeReference reference)
        {
            // A concrete RangeReference carries its SheetRef; other implementations are looked up
            // by uniform id, and a lookup that yields no SheetRef leaves null.
            var sheetRef = reference is RangeReference rangeReference
                ? rangeReference.Sheet
                : context.FunctionContext.ResolveId(reference.ReferenceUniformId) as SheetRef;

            // A null lookup and a SheetRef with no sheet object both end as InvalidReference.
            if (null != sheetRef && sheetRef.HasObject)
            {
                return this.VisitCellRange(context, sheetRef.Object, reference.Range);
            }

            return this.Visit(context, CalcValueError.InvalidReference);
        }

        protected virtual TResult VisitMatrixCellReference(TContext context, IMatrixCellReference reference)
        {
            var cellRef = reference is CellReference cellReference
                ? cellReference.CellRef
                : context.FunctionContext.ResolveId(reference.ReferenceUniformId) as MatrixCellRef;

            // Only the owner sheet must exist here; the cell itself may be absent and then goes to
            // the missing-cell callback with the reference's position.
            if (null != cellRef && cellRef.Owner.HasObject)
            {
                return cellRef.HasObject
                    ? this.VisitMatrixCell(context, cellRef.Object)
                    : this.VisitMissingMatrixCell(context, cellRef.Owner.Object, reference.Position);
            }

            return this.Visit(context, CalcValueError.InvalidReference);
        }

        protected virtual TResult VisitIndirectReference(TContext context, IHasIndirectReference hasIndirectReference)
        {
            var indirectRef = hasIndirectReference.IndirectReference;
            // Chains of indirect references recurse through Visit until a direct reference is
            // reached; an unset target is reported as InvalidName, not InvalidReference.
            if (null != indirectRef)
            {
                return this.Visit(context, indirectRef);
            }

            return this.Visit(context, CalcValueError.InvalidName);
        }

        public override TResult Visit(TContext context, IValueArrayRef value)
        {
            // The array reference is followed to its final value, which is then visited again by
            // this same visitor.
            return value.FollowRefsToValue().Accept(context, this);
        }
    }
}
