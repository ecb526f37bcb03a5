/*
 * Loads a named data array from the host application through an ARRLOAD data request built from a
 * query text and an array name. The key column names come from a sheet range. When the prior
 * formula value holds no array, an empty array with those columns is built to seed the request.
 * The host may replace the request value, after which an optional second range renames the leading
 * columns. A precedent is registered on the parent formset when the request asks for one.
 */
using System;
using System.Linq;
using Sollavo.Core.Extensions;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata(515)]
	public class RuntimeFunctionArrload : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Accepts three or four arguments: query text, array name, key-name range, and an
			// optional extra key-name range.
			if (arguments.NumArguments < 3 || arguments.NumArguments > 4)
			{
				context.RecordErrorEvent("wrong number of arguments to function ARRLOAD");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			string sql = ValueResolver.ResolveText(context, arguments.PopArg());
			string loadArrayName = ValueResolver.ResolveText(context, arguments.PopArg());
			var setKeyColumnCells = ResolveRangeVisitor.Resolve(context, arguments.PopArg());
			// An empty query or array name, or an invalid range, yields the invalid-value error
			// without recording an error event.
			if (string.IsNullOrEmpty(sql) || string.IsNullOrEmpty(loadArrayName) ||
			    setKeyColumnCells.Range.Invalid)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			// Each cell in the key range becomes one column name, in range order; a single blank
			// cell rejects the whole call.
			string[] setKeyColumns = setKeyColumnCells.Sheet.SpreadsheetCells.ItemsInRange(setKeyColumnCells.Range)
				.Select(c =>
				{
					return ValueResolver.ResolveText(context, c.Value);
				})
				.ToArray();

			if (setKeyColumns.Any(string.IsNullOrEmpty))
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			string[] extraKeyColumns = null;
			if (arguments.HasArgsRemaining)
			{
				var extraKeyColumnCells = ResolveRangeVisitor.Resolve(context, arguments.PopArg());
				if(extraKeyColumnCells.Range.Invalid)
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				extraKeyColumns = extraKeyColumnCells.Sheet.SpreadsheetCells
					.ItemsInRange(extraKeyColumnCells.Range).Select(c =>
					{
						return ValueResolver.ResolveText(context, c.Value);
					})
					.ToArray();
				if (extraKeyColumns.Any(string.IsNullOrEmpty))
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
			}

			// Reuses the array produced by this formula's previous evaluation, so data loaded
			// earlier is sent back with the request.
			IValueArray arrayValue = ResolveArrayVisitor.Resolve(context, context.PriorFormulaValue);
			if (arrayValue == null)
			{
				int numSetKeyColumns = setKeyColumns.Length;
				// Zero rows and one column per key name, with columns named from 1, so keys A, B
				// give column 1 = A and column 2 = B.
				var cols = new DataArray(0, numSetKeyColumns, loadArrayName, true);
				foreach (var key in setKeyColumns.WithIndex(1))
				{
					cols.SetColumnName(key.Key, key.Value);
				}

				arrayValue = cols;
			}

			// The request detail joins query and array name with a vertical bar, and the
			// function's uniform id ties the request to this formula.
			ApplicationDataRequest request = new ApplicationDataRequest("ARRLOAD", $"{sql}|{loadArrayName}",
				context.FunctionContext.UniformId);
			request.Value = RuntimeValue.FromVariant(RuntimeValueProxy.Proxy.CreateValue(arrayValue));
			context.RequestApplicationData(request);

			// Extra names only apply when the request value still holds an array; they overwrite
			// column names from column 1 onward.
			if (extraKeyColumns != null && request.Value.Variant.IsValueArray())
			{
				arrayValue = request.Value.Variant.ActualValue<IValueArray>();
				foreach (var keyColumn in extraKeyColumns.WithIndex(1))
				{
					arrayValue.SetColumnName(keyColumn.Key, keyColumn.Value);
				}
			}

			if (request.IsPrecedentRequired)
			{
				IFormset parentFormset = context.GetParentFormset();
				if (parentFormset != null)
				{
					context.AddIndirectPrecendent(parentFormset.GetSpecialPrecedent(request.PrecedentName));
				}
			}

			// Returns whatever the request holds after the host call, which is the seeded array
			// unless the host replaced it.
			return request.Value.Variant;
		}
	}
}
