/*
 * A visitor that ignores context, state and value and returns the result given to its constructor.
 * It does this for every value kind it handles, from special values and scalars to references,
 * lambdas and arrays. Dispatching any value through it therefore yields that same stored result,
 * whatever the value's type.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;


namespace Sollavo.Runtime.Calculation.Values
{
	public class FixedReturnVisitorWithState<TContext, TState, TResult> : IRuntimeValueVisitorWithState<TContext, TState, TResult>
	{
		/// <summary>
		/// Set once in the constructor and returned unchanged by every Visit and VisitSpecial call.
		/// </summary>
		private readonly TResult _result;

		public FixedReturnVisitorWithState(TResult result)
		{
			_result = result;
		}

		/// <summary>
		/// The special type code is ignored, like the value arguments in each Visit overload below.
		/// </summary>
		public TResult VisitSpecial(TContext context, TState state, VariantTypeCode specialType)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, double value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, int value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, string value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, bool value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, Guid value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, DateTime value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, EnhancedValue value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, AppDefinedValue value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, IEnumerable<Variant> valueList)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, byte[] value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, decimal value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, CalcValueError value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, IReference value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, RuntimeLambda value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, IValueArray value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, ICellDataArray value)
		{
			return _result;
		}

		public TResult Visit(TContext context, TState state, IValueArrayRef value)
		{
			return _result;
		}
	}
}
