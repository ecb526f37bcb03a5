/*
 * Returns how many columns a single argument spans, by visiting it through the currying base
 * without resolving references to values. A range reference reports its own column count. Single
 * cells, simple references, booleans and strings each count as one column. An indirect reference
 * is followed to its target and visited again. Any other special type falls back to the base
 * class.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Visits any arguments and returns the total number of columns
	/// </summary>
	[FunctionMetadata(77)]
	public class RuntimeFunctionColumns : CurryingVisitorUnresolvedReferenceBase<int>, IRuntimeFunction
	{
		public override CurryState<int> VisitSpecial(IRuntimeFunctionContext context, int state, VariantTypeCode specialType)
		{
			// A boolean or string literal counts as one column. Every other special type is left
			// to the base class.
			switch (specialType)
			{
				case VariantTypeCode.Boolean:
				case VariantTypeCode.String:
					return CurryState.SimpleReturn(1);
			}

			return base.VisitSpecial(context, state, specialType);
		}

		protected override CurryState<int> VisitMatrixRangeReference(IRuntimeFunctionContext context, int state, IMatrixRangeReference matrixRangeReference)
		{
			// The width comes straight from the range. For example, a range three columns wide
			// yields 3, whatever its row count.
			return CurryState.SimpleReturn(matrixRangeReference.Range.NumCols);
		}

		protected override CurryState<int> VisitMatrixCellReference(IRuntimeFunctionContext context, int state, IMatrixCellReference matrixCellReference)
		{
			return CurryState.SimpleReturn(1);
		}

		protected override CurryState<int> VisitIndirectReference(IRuntimeFunctionContext context, int state, IHasIndirectReference hasIndirectReference)
		{
			// Recursing through Visit lets the target's own kind pick the count, so an indirect
			// reference to a range gives that range's width.
			if (hasIndirectReference.IndirectReference != null)
				return Visit(context, state, hasIndirectReference.IndirectReference);

			// An indirect reference with no target yields the invalid-value state rather than a
			// column count.
			return CurryState.InvalidValue(state);
		}

		protected override CurryState<int> VisitSimpleReference(IRuntimeFunctionContext context, int state, IReference value)
		{
			return CurryState.SimpleReturn(1);
		}
	}
}
