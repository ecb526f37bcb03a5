/*
 * Builds a graphic result value through a curried argument chain. The leading reference argument
 * may supply the image. Static visitors then read the enabled flag, offsets, size and aspect flag
 * into the GraphicResultValue created by StartState, and the final step returns it as a Variant.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Dimension = Sollavo.Core.Layout.Dimension;
using Variant = Sollavo.Core.Values.Variant;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(517)]
	public class RuntimeFunctionGraphic : CurryUnresolvedReference<GraphicResultValue>,
		IRuntimeFunction
	{
		public RuntimeFunctionGraphic() : base(AssignReference, CurryResult.InvalidValue,
			_arg2Visitor)
		{
		}

		private static Variant ReturnResult(IRuntimeFunctionContext context,
			GraphicResultValue state)
		{
			return state.ToVariant();
		}

		private static Func<IRuntimeFunctionContext, GraphicResultValue, T, GraphicResultValue> Assign<T>(
			Action<IRuntimeFunctionContext, GraphicResultValue, T> assign)
		{
			return CurryArgument.Assign<GraphicResultValue, T>(assign);
		}

		public override CurryState<GraphicResultValue> StartState()
		{
			return CurryState.Create(new GraphicResultValue(), this);
		}

		/// <summary>
		/// This leaves state unchanged. An image can only come from VisitIndirectReference.
		/// </summary>
		private static GraphicResultValue AssignReference(IRuntimeFunctionContext context,
			GraphicResultValue state,
			IReference reference)
		{
			return state;
		}

		/// <summary>
		/// A range reference turns the whole call into an invalid value. Cell and simple references
		/// continue the chain with no image set.
		/// </summary>
		protected override CurryState<GraphicResultValue> VisitMatrixRangeReference(
			IRuntimeFunctionContext context, GraphicResultValue state,
			IMatrixRangeReference matrixRangeReference)
		{
			return CurryState.InvalidValue(state);
		}

		protected override CurryState<GraphicResultValue> VisitMatrixCellReference(
			IRuntimeFunctionContext context, GraphicResultValue state,
			IMatrixCellReference matrixCellReference)
		{
			return CurryState.Create(state, this);
		}

		protected override CurryState<GraphicResultValue> VisitIndirectReference(
			IRuntimeFunctionContext context, GraphicResultValue state,
			IHasIndirectReference hasIndirectReference)
		{
			var indirectReference = hasIndirectReference.IndirectReference;

			// The success flag is ignored. Only whether the resolved value is empty decides
			// whether an image is assigned.
			context.ReferenceResolver.TryResolveToValue(indirectReference, out var variant);

			// An empty referenced value continues the chain with Value left unset rather than
			// failing the call.
			if (variant.IsEmpty)
			{
				return CurryState.Create(state, this);
			}

			var imageValue = RuntimeImageValue.FromVariant(variant);
			state.Value = imageValue;

			return CurryState.Create(state, this);
		}

		protected override CurryState<GraphicResultValue> VisitSimpleReference(
			IRuntimeFunctionContext context,
			GraphicResultValue state,
			IReference value)
		{
			return CurryState.Create(state, this);
		}

		/// <summary>
		/// The fields are declared from argument 7 back to argument 2 because static readonly
		/// fields initialise in textual order. Each field refers to its next step, which must
		/// already be assigned or it would be null.
		/// </summary>
		private static readonly ICurryingVisitor<GraphicResultValue> _arg7Visitor =
			new CurryBool<GraphicResultValue>(Assign<bool>((c, s, v) =>
				{
					s.PreserveAspect = v;
				}), ReturnResult, CurryVisitor.CalculatedReturn<GraphicResultValue>(ReturnResult)
			);
		private static readonly ICurryingVisitor<GraphicResultValue> _arg6Visitor =
			new CurryInt<GraphicResultValue>(Assign<int>((c, s, v) =>
				{
					s.Height = Dimension.FromTwips(v);
				}), ReturnResult, _arg7Visitor
			);
		private static readonly ICurryingVisitor<GraphicResultValue> _arg5Visitor =
			new CurryInt<GraphicResultValue>(Assign<int>((c, s, v) =>
				{
					s.Width = Dimension.FromTwips(v);
				}), ReturnResult, _arg6Visitor
			);
		private static readonly ICurryingVisitor<GraphicResultValue> _arg4Visitor =
			new CurryInt<GraphicResultValue>(Assign<int>((c, s, v) =>
				{
					s.YOffset = Dimension.FromTwips(v);
				}), ReturnResult, _arg5Visitor
			);
		private static readonly ICurryingVisitor<GraphicResultValue> _arg3Visitor =
			new CurryInt<GraphicResultValue>(Assign<int>((c, s, v) =>
				{
					s.XOffset = Dimension.FromTwips(v);
				}), ReturnResult, _arg4Visitor
			);
		/// <summary>
		/// Every step in this chain passes ReturnResult as its second constructor argument,
		/// including this first step after the reference.
		/// </summary>
		private static readonly ICurryingVisitor<GraphicResultValue> _arg2Visitor =
			new CurryBool<GraphicResultValue>(Assign<bool>((c, s, v) =>
				{
					s.IsEnabled = v;
				}), ReturnResult, _arg3Visitor
			);
	}
}
