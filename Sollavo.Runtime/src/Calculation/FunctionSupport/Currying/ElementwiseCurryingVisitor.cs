/*
 * Gathers each argument of an elementwise function call as a Variant in call order while widening
 * a target array to the largest rows and columns seen among the array-valued arguments. Call pops
 * the arguments one at a time. Each Accept dispatches to one of the Visit methods, which records
 * the argument and hands back this visitor with the state unchanged. GetResult then wraps the
 * target array, the wrapped visitor, the stored state and the collected arguments into an
 * ArrayElementwiseCurryingAdapter, which becomes the call's value.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
	/// <summary>
	/// <para>
	/// An ICurryingVisitor which visits a number of arguments from a FunctionArguments instance, passing
	/// the wrapped visitor down.
	/// </para><para>
	/// Array arguments grow the shared array to the largest dimensions seen. All visited arguments
	/// are stored away for creating a special lambda expression/ICurryingVisitor which
	/// applies the curried function elementwise to all of these visited arrays, offering all visited
	/// arguments per position of the array.
	/// </para>
	/// </summary>
	public class ElementwiseCurryingVisitor<TState> : ICurryingVisitor<TState>, IRuntimeFunction
	{
		/// <summary>
		/// The visitor applied at each array position by the adapter built in GetResult.
		/// </summary>
		private readonly ICurryingVisitor<TState> _initialVisitor;
		private readonly TState _state;
		/// <summary>
		/// Every visited argument in visit order, with references stored as references rather than
		/// as their resolved values.
		/// </summary>
		private readonly List<Variant> _arguments = new List<Variant>();
		/// <summary>
		/// Replaced by a GrowableDerivedArray once an argument turns out larger than it.
		/// </summary>
		private IValueArray _array;

		/// <param name="initialVisitor">The visitor that just should call everything and return.</param>
		/// <param name="state">
		///		The overall (Free Stack) state. The CurryState this visitor methods return decouple this
		///		state handed in on IVariantVisitorWithState.Visit() calls.
		/// </param>
		/// <param name="array">
		///		The in our context (FunctionType.ElementWise) always first encountered array passed as
		///		argument in the function call.
		/// </param>
		public ElementwiseCurryingVisitor(ICurryingVisitor<TState> initialVisitor, TState state, IValueArray array)
		{
			_initialVisitor = initialVisitor;
			_state = state;
			_array = array;
		}
		public virtual Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// The walk starts from the default TState; the constructor's state is not passed to
			// Accept but is handed to the adapter in GetResult.
			CurryState<TState> result = new CurryState<TState>() { State = default(TState) };
			ICurryingVisitor<TState> visitor = this;
			while (arguments.HasArgsRemaining)
			{
				result = arguments.PopArg().Accept(context, result.State, visitor);
				// A step that yields no next visitor keeps the current one, so the last non-null
				// visitor produces the result.
				if (result.NextVisitor != null)
				{
					visitor = result.NextVisitor;
				}
			}
			return visitor.GetResult(context, result.State);
		}

		public Variant GetResult(IRuntimeFunctionContext context, TState state)
		{
			IRowAssociations rowAssociations = null;
			// Row associations are borrowed from the first argument only when arguments exist, the
			// target has rows and its first row carries a blank array id.
			if (_arguments.Any() && _array.RowAssociations.NumRows > 0 && string.IsNullOrWhiteSpace(_array.RowAssociations.AssociatedRow(1).ArrayUniqueId))
			{
				Variant resolvedVal = context.DeepResolveToValue(_arguments.First());
				if (resolvedVal.IsCellDataArray())
				{
					rowAssociations = resolvedVal.ActualValue<ICellDataArray>().RowAssociations;
				}
			}

			// ToArray takes a snapshot, so arguments visited after this call do not reach the
			// adapter.
			var arr = new ArrayElementwiseCurryingAdapter<TState>(_array, _initialVisitor, _state, _arguments.ToArray(), context);
			if (rowAssociations != null)
			{
				arr.SetRowAssociations(rowAssociations);
			}
			return RuntimeValueProxy.Proxy.CreateValue(arr);
		}

		public CurryState<TState> VisitSpecial(IRuntimeFunctionContext context, TState state, VariantTypeCode specialType)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateSpecial(specialType));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, double value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, int value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, string value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, bool value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.Guid value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, System.DateTime value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, EnhancedValue value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, AppDefinedValue value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IEnumerable<Variant> valueList)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValueFromList(valueList));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, byte[] value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, decimal value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, CalcValueError value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IReference value)
		{
			// A reference only widens the target when it resolves to a value array or to cell
			// data; one that fails to resolve is still recorded, just without any growth.
			if (context.ReferenceResolver.TryResolveToValue(value, out var resolvedVar))
			{
				IValueArray arr = null;
				if(resolvedVar.IsValueArray())
				{
					arr = resolvedVar.ActualValue<IValueArray>();
				}
				else if(resolvedVar.IsCellDataArray())
				{
					arr = resolvedVar.ActualValue<ICellDataArray>().ValueArray;
				}
				if (arr != null)
				{
					ResolveGrowArray(arr);
				}
			}

			// The reference itself is stored, so each position resolves it again through the
			// adapter.
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, RuntimeLambda value)
		{
			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		private void ResolveGrowArray(IValueArray value)
		{
			// Example: a 3x2 target and a 5x1 argument give 2 extra rows and -1 columns, clamped
			// to 0, so the target becomes 5x2.
			int remainingRows = value.NumRows - _array.NumRows;
			int remainingCols = value.NumCols - _array.NumCols;
			if (remainingRows < 0) remainingRows = 0;
			if (remainingCols < 0) remainingCols = 0;
			if (remainingRows > 0 || remainingCols > 0)
			{
				// An existing growable wrapper gets its additions raised in place instead of being
				// wrapped a second time.
				if (_array is GrowableDerivedArray grow)
				{
					grow.AdditionalRows += remainingRows;
					grow.AdditionalCols += remainingCols;
				}
				else
				{
					_array = new GrowableDerivedArray(_array, remainingRows, remainingCols);
				}
			}
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArray value)
		{

			ResolveGrowArray(value);

			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, ICellDataArray value)
		{
			ResolveGrowArray(value.ValueArray);

			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}

		public CurryState<TState> Visit(IRuntimeFunctionContext context, TState state, IValueArrayRef value)
		{
			// Growth uses the whole underlying array, while the stored value keeps the referenced
			// position.
			ResolveGrowArray(value.Array.ValueArray);

			_arguments.Add(RuntimeValueProxy.Proxy.CreateValue(value.Array, value.ReferencedPosition));
			return new CurryState<TState>() { State = state, NextVisitor = this };
		}
	}
}
