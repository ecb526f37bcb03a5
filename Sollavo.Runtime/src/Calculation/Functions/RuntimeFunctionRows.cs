/*
 * Returns the number of rows a reference spans. A single cell or simple reference gives 1, and a
 * range gives its row count, for example 5 for A1:B5. An indirect reference is followed and
 * counted in the same way.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(76)]
    public class RuntimeFunctionRows : CurryingVisitorUnresolvedReferenceBase<int>, IRuntimeFunction
    {

        /// <summary>
        /// The Reference special type counts as one row; all other special types go to the base
        /// handling.
        /// </summary>
        public override CurryState<int> VisitSpecial(IRuntimeFunctionContext context, int state, VariantTypeCode specialType) { return specialType == VariantTypeCode.Reference || specialType == VariantTypeCode.Reference? CurryState.SimpleReturn(1) : base.VisitSpecial(context, state, specialType); }
        protected override CurryState<int> VisitSimpleReference(IRuntimeFunctionContext context, int state, IReference value) { return CurryState.SimpleReturn(1); }
        protected override CurryState<int> VisitMatrixCellReference(IRuntimeFunctionContext context, int state, IMatrixCellReference matrixCellReference) { return CurryState.SimpleReturn(1); }
        protected override CurryState<int> VisitMatrixRangeReference(IRuntimeFunctionContext context, int state, IMatrixRangeReference matrixRangeReference) { return CurryState.SimpleReturn(matrixRangeReference.Range.NumRows); }
        /// <summary>
        /// An indirect reference with no target gives the invalid-value error. Otherwise its target
        /// goes back through Visit, so nested indirection is resolved one step at a time.
        /// </summary>
        protected override CurryState<int> VisitIndirectReference(IRuntimeFunctionContext context, int state, IHasIndirectReference hasIndirectReference) { return hasIndirectReference.IndirectReference == null ? CurryState.InvalidValue(0) : Visit(context, state, hasIndirectReference.IndirectReference); }
    }
}
