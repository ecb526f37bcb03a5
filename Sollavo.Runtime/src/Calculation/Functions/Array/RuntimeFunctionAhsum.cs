/*
 * Sums values from one or more arrays into a horizontal result. Call accepts 1 to 30 arguments.
 * Implementation then resolves them into arrays or selected columns and merges them into one
 * array. It wraps that array in an ArrayOpHorizontal, whose callback SumFunc reduces each group of
 * values it is given to one number.
 */
using System.Collections.Generic;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	/// <summary>
	/// //https://msdn.microsoft.com/en-us/library/ff678761.aspx
	/// Returns a horizontal array composed of the sum of the values or arrays supplied.
	/// </summary>
	[FunctionMetadata(401)]
	public class RuntimeFunctionAhsum : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Outside 1 to 30 arguments, an error event is recorded and the invalid-value error is
			// returned without evaluating anything.
			if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function AHSUM");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		/// <summary>
		/// Values that ResolveDoubleVisitor cannot turn into a number are skipped, so a group with
		/// no numeric values sums to 0 rather than producing an error.
		/// </summary>
		private static Variant SumFunc(IRuntimeFunctionContext context,
			IEnumerable<Variant> valuesInRow, int numColumns)
		{
			var sum = 0.0;

			foreach (var value in valuesInRow)
			{
				var resolvedValue = ResolveDoubleVisitor.Resolve(context, value);
				if (resolvedValue != null)
				{
					sum += resolvedValue.Value;
				}
			}
			return RuntimeValueProxy.Create(sum);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			var arrayOrColumns = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true);

			// Null means the arguments could not be resolved to arrays or columns, so no result
			// array is built.
			if (arrayOrColumns == null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			var valueArray = new ArrayOpHorizontal(ArrayRuntimeFunctionHelpers.AsSingleArray(arrayOrColumns),
				(values, numcols) => SumFunc(context, values, numcols));

			return RuntimeValueProxy.Proxy.CreateValue(valueArray);
		}
	}
}
