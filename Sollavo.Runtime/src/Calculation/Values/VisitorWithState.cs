/*
 * Adapts a visitor that takes an extra state argument to the plain runtime value visitor
 * interface. The state is fixed at construction. On every Visit call the same state goes to the
 * inner visitor, alongside the function context, and its result is returned unchanged. One
 * stateful visitor implementation can thus serve wherever a stateless visitor is expected, with
 * one adapter per state.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
	/// <summary>
	/// Implements IRuntimeValueVisitor and redirect to an inner IRuntimeValueVisitorWithState
	/// </summary>
	public class VisitorWithState<TState, TResult> : IRuntimeValueVisitor<IRuntimeFunctionContext, TResult>
	{
		private readonly IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> _visitor;
		/// <summary>
		/// Read-only, so a different state needs a new adapter; a mutable TState object, however,
		/// is shared by every call.
		/// </summary>
		private readonly TState _state;

		/// <summary>
		/// Arguments are not checked; a null visitor only fails on the first Visit call.
		/// </summary>
		public VisitorWithState(IRuntimeValueVisitorWithState<IRuntimeFunctionContext, TState, TResult> visitor, TState state)
		{
			_visitor = visitor;
			_state = state;
		}

		#region IVariantVisitor<IRuntimeFunctionContext,TResult> implementation

		/// <summary>
		/// Every method here passes its arguments on unchanged and inserts the stored state after
		/// the context.
		/// </summary>
		public TResult VisitSpecial(IRuntimeFunctionContext context, VariantTypeCode specialType)
		{
			return _visitor.VisitSpecial(context, _state, specialType);
		}

		public TResult Visit(IRuntimeFunctionContext context, double value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, int value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, string value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, bool value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, Guid value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, DateTime value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, EnhancedValue value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, AppDefinedValue value)
		{
			return _visitor.Visit(context, _state, value);
		}

		/// <summary>
		/// The list is passed on as the same sequence without being enumerated here, so any
		/// deferred enumeration happens inside the inner visitor.
		/// </summary>
		public TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> valueList)
		{
			return _visitor.Visit(context, _state, valueList);
		}

		public TResult Visit(IRuntimeFunctionContext context, byte[] value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, decimal value)
		{
			return _visitor.Visit(context, _state, value);
		}

		#endregion

		#region IRuntimeValueVisitor<IRuntimeFunctionContext,TResult> implementation

		/// <summary>
		/// The overloads below cover runtime-only kinds: errors, references, lambdas and the array
		/// types.
		/// </summary>
		public TResult Visit(IRuntimeFunctionContext context, CalcValueError value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, IReference value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, RuntimeLambda value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, IValueArray value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, ICellDataArray value)
		{
			return _visitor.Visit(context, _state, value);
		}

		public TResult Visit(IRuntimeFunctionContext context, IValueArrayRef value)
		{
			// Array references are passed on without being resolved.
			return _visitor.Visit(context, _state, value);
		}

		#endregion
	}
}
