/*
 * Finds the largest numeric value in a one-dimensional array, or in one chosen column of any
 * array. Implementation resolves the array, optionally resolves a column argument and picks the
 * values to scan. It then folds those values through the shared MaxVisitor, starting from
 * double.MinValue. Errors, empty entries and missing entries are skipped, and a result still at
 * the start value is reported as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	/// <summary>
	/// AMAX(array, column) - Returns the largest value or arrays in an array.
	/// https://msdn.microsoft.com/en-us/library/ff679535.aspx
	/// </summary>
	[FunctionMetadata(405)]
	public class RuntimeFunctionAmax : IRuntimeFunction
	{
		/// <summary>
		/// MaxVisitor declares no fields; the running maximum is passed in as state on each call,
		/// so one instance serves every evaluation.
		/// </summary>
		private static readonly MaxVisitor _maxVisitor = new MaxVisitor();

		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function AMAX");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			bool isEmpty;
			var array = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.PopArg(), out isEmpty);
			// An empty argument gives 0 before any array or column checks are made.
			if (isEmpty)
				return (Variant)0;
			if (array == null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var col = 0;
			if (arguments.HasArgsRemaining)
			{
				col = ResolveColumnVisitor.Resolve(context, array, arguments.PopArg());
				// 0 is also the "no column" marker used below, so a resolved 0 is rejected here
				// rather than being treated as a request to scan the whole array.
				if (col == 0)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
			}

			IEnumerable<Variant> values;
			if (col == 0)
			{
				//Empty array, return zero
				if (array.NumRows * array.NumCols == 0)
				{
					return Variant.ZeroInt32;
				}
				// Without a column, only a single row or single column may be scanned; a
				// two-dimensional array is an error.
				if (!array.Range.Is1D())
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				values = array.Items;
			}
			else
			{
				values = array.ItemsInRange(array.Range.ColumnAt(col));
			}

			var maxValue = values.Aggregate(double.MinValue,
				(current, v) => v.Accept(context, current, _maxVisitor));
			// No numeric value was seen, for example in a column holding only errors and blanks,
			// so 0 is returned instead of double.MinValue.
			if (maxValue == double.MinValue)
				maxValue = 0;

			return RuntimeValueProxy.Create(maxValue);
		}

		#region Nested type: MaxVisitor

		/// <summary>
		/// Fold step used by Implementation: each override returns the new running maximum, so the
		/// values {3, error, blank, 7} fold as MinValue, 3, 3, 3, 7.
		/// </summary>
		public class MaxVisitor : RuntimeValueVisitorWithStateResolvedDouble<IRuntimeFunctionContext, double, double>
		{
			#region Implementation of IVariantVisitorWithState<IRuntimeFunctionContext,double,double>

			public override double VisitSpecial(IRuntimeFunctionContext context, double state,
				VariantTypeCode specialType)
			{
				//Ignore empty or missing values
				return state;
			}

			public override double Visit(IRuntimeFunctionContext context, double state,
				CalcValueError value)
			{
				//Just ignore errors
				return state;
			}

			public override double Visit(IRuntimeFunctionContext context, double state, double value)
			{
				return value > state ? value : state;
			}

			#endregion
		}

		#endregion
	}
}
