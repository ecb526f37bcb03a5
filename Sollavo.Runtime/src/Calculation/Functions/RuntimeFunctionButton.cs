/*
 * Builds a button result value through a curried argument chain. The Visit overrides handle the
 * leading reference argument and set TargetId from its uniform id. A fixed chain of static
 * visitors then reads the value, macro flag, enabled flag, label, offsets and size, in that order.
 * Each visitor writes one field of the ButtonResultValue created by StartState and passes it on,
 * and the final step returns it as a Variant.
 */
using System;
using Sollavo.Core.Layout;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(430)]
	public class RuntimeFunctionButton : CurryUnresolvedReference<ButtonResultValue>,
		IRuntimeFunction
	{
		public RuntimeFunctionButton() : base(AssignReference, CurryResult.InvalidValue,
			_arg2Visitor)
		{
		}

		public override CurryState<ButtonResultValue> StartState()
		{
			return CurryState.Create(new ButtonResultValue(), this);
		}

		/// <summary>
		/// This leaves state unchanged, because TargetId is set by the Visit overrides below
		/// instead.
		/// </summary>
		private static ButtonResultValue AssignReference(IRuntimeFunctionContext context,
			ButtonResultValue state, IReference reference)
		{
			return state;
		}

		/// <summary>
		/// Every reference kind (range, cell, indirect or simple) records a ReferenceUniformId as
		/// TargetId. For an indirect reference, the id comes from the reference it points to, not
		/// from the wrapper.
		/// </summary>
		protected override CurryState<ButtonResultValue> VisitMatrixRangeReference(
			IRuntimeFunctionContext context,
			ButtonResultValue state, IMatrixRangeReference matrixRangeReference)
		{
			state.TargetId = matrixRangeReference.ReferenceUniformId;
			return CurryState.Create(state, this);
		}

		protected override CurryState<ButtonResultValue> VisitMatrixCellReference(
			IRuntimeFunctionContext context,
			ButtonResultValue state, IMatrixCellReference matrixCellReference)
		{
			state.TargetId = matrixCellReference.ReferenceUniformId;
			return CurryState.Create(state, this);
		}

		protected override CurryState<ButtonResultValue> VisitIndirectReference(
			IRuntimeFunctionContext context,
			ButtonResultValue state, IHasIndirectReference hasIndirectReference)
		{
			state.TargetId = hasIndirectReference.IndirectReference.ReferenceUniformId;
			return CurryState.Create(state, this);
		}

		protected override CurryState<ButtonResultValue> VisitSimpleReference(
			IRuntimeFunctionContext context,
			ButtonResultValue state, IReference value)
		{
			state.TargetId = value.ReferenceUniformId;
			return CurryState.Create(state, this);
		}

		/// <summary>
		/// Static fields initialise in textual order, so the chain is declared from its last step
		/// (argument 9) back to its first. That way each field refers to a later step that already
		/// exists. Reordering the fields would pass null as the next visitor.
		/// </summary>
		private static readonly ICurryingVisitor<ButtonResultValue> _arg9Visitor = new CurryInt<ButtonResultValue>(Assign<int>((c, s, v) =>
			{
				s.Height = Dimension.FromTwips(v);
			}), ReturnResult, CurryVisitor.CalculatedReturn<ButtonResultValue>(ReturnResult)
		);
		private static readonly ICurryingVisitor<ButtonResultValue> _arg8Visitor = new CurryInt<ButtonResultValue>(Assign<int>((c, s, v) =>
			{
				s.Width = Dimension.FromTwips(v);
			}), ReturnResult, _arg9Visitor
		);
		private static readonly ICurryingVisitor<ButtonResultValue> _arg7Visitor = new CurryInt<ButtonResultValue>(Assign<int>((c, s, v) =>
			{
				s.YOffset = Dimension.FromTwips(v);
			}), ReturnResult, _arg8Visitor
		);
		/// <summary>
		/// From argument 6 on, the second constructor argument is ReturnResult rather than the
		/// InvalidValue used for arguments 2–5. On that path, these steps yield the button built so
		/// far.
		/// </summary>
		private static readonly ICurryingVisitor<ButtonResultValue> _arg6Visitor = new CurryInt<ButtonResultValue>(Assign<int>((c, s, v) =>
			{
				s.XOffset = Dimension.FromTwips(v);
			}), ReturnResult, _arg7Visitor
		);
		private static readonly ICurryingVisitor<ButtonResultValue> _arg5Visitor = new CurryText<ButtonResultValue>(Assign<string>((c, s, v) =>
			{
				s.Label = v;
			}), CurryResult.InvalidValue<ButtonResultValue>, _arg6Visitor
		);
		private static readonly ICurryingVisitor<ButtonResultValue> _arg4Visitor = new CurryBool<ButtonResultValue>(Assign<bool>((c, s, v) =>
			{
				s.IsEnabled = v;
			}), CurryResult.InvalidValue<ButtonResultValue>, _arg5Visitor
		);
		private static readonly ICurryingVisitor<ButtonResultValue> _arg3Visitor = new CurryInt<ButtonResultValue>(Assign<int>((c, s, v) =>
			{
				// Only exactly 1 marks a macro button. A value of 0, 2 or any other integer leaves
				// the flag false.
				s.IsMacroButton = v == 1;
			}), CurryResult.InvalidValue<ButtonResultValue>, _arg4Visitor
		);
		private static readonly ICurryingVisitor<ButtonResultValue> _arg2Visitor = new CurryVariant<ButtonResultValue>(Assign<Variant>((c, s, v) =>
			{
				s.Value = v;
			}), CurryResult.InvalidValue<ButtonResultValue>, _arg3Visitor
		);

		private static Variant ReturnResult(IRuntimeFunctionContext context,
			ButtonResultValue state)
		{
			return state.ToVariant();
		}

		/// <summary>
		/// Adapts a lambda that only sets a field into the state-returning function that the Curry*
		/// constructors take.
		/// </summary>
		private static Func<IRuntimeFunctionContext, ButtonResultValue, T, ButtonResultValue> Assign<T>(
			Action<IRuntimeFunctionContext, ButtonResultValue, T> assign)
		{
			return CurryArgument.Assign<ButtonResultValue, T>(assign);
		}
	}
}
