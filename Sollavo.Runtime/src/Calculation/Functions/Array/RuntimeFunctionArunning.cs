/*
 * Computes a running balance over a single-column array of amounts, starting from an optional
 * initial balance. It returns a table with up to three columns: the input amount, the balance
 * after each row, and the amount actually applied. By default amounts are subtracted and clamped
 * so the balance stops at zero instead of passing it.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata(512)]
	public class RuntimeFunctionArunning : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 1 || arguments.NumArguments > 7)
			{
				context.RecordErrorEvent("wrong number of arguments to function ARUNNING");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// An empty argument yields 0 rather than an error.
			IValueArray valueArray = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.PopArg(), out var empty);
			if (empty)
			{
				return (Variant)0;
			}

			bool hasErrors = false;
			// Optional arguments in order, with defaults: initial balance (0), subtract (true),
			// show input (false), show balance (true), show applied (false), limit to balance
			// (true).
			double initialBalance = arguments.HasArgsRemaining
				? context.ResolveAndConvertToDouble(arguments.PopArg(),
					ref hasErrors)
				: 0.0;
			bool subtract = !arguments.HasArgsRemaining || context.ResolveAndConvertToBool(arguments.PopArg(), ref hasErrors);
			bool showInput = arguments.HasArgsRemaining && context.ResolveAndConvertToBool(arguments.PopArg(), ref hasErrors);
			bool showBalance = !arguments.HasArgsRemaining || context.ResolveAndConvertToBool(arguments.PopArg(), ref hasErrors);
			bool showApplied = arguments.HasArgsRemaining && context.ResolveAndConvertToBool(arguments.PopArg(), ref hasErrors);
			bool limitToBalance = !arguments.HasArgsRemaining || context.ResolveAndConvertToBool(arguments.PopArg(), ref hasErrors);
			// At least one output column must be chosen; otherwise the result is the invalid-value
			// error.
			if (!(showBalance | showInput | showApplied))
			{
				hasErrors = true;
			}

			if (!(valueArray != null && hasErrors == false && valueArray.NumCols == 1))
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			int numColumns = 0;
			int inputColumn = 0;
			int balanceColumn = 0;
			int appliedColumn = 0;
			// Shown columns are numbered in the fixed order input, balance, applied; showing only
			// balance and applied gives balance = 1 and applied = 2.
			if (showInput)
			{
				inputColumn = ++numColumns;
			}

			if (showBalance)
			{
				balanceColumn = ++numColumns;
			}

			if (showApplied)
			{
				appliedColumn = ++numColumns;
			}

			var calcValueArray = new CalcValueArray(valueArray.NumRows, numColumns, "");
			// Output rows keep the source array's row associations.
			calcValueArray.SetRowAssociationSource(valueArray.RowAssociations);
			double balance = initialBalance;
			for (int i = 1; i <= valueArray.NumRows; i++)
			{
				double? resolved = ResolveDoubleVisitor.Resolve(context, valueArray.GetItem(i, 1));
				double amount = 0.0;
				if (!resolved.HasValue)
				{
					// A row that does not resolve to a number stops the loop and turns the whole
					// result into the error.
					hasErrors = true;
					break;
				}

				amount = resolved.Value;
				if (showInput)
				{
					calcValueArray.SetItem(i, inputColumn, RuntimeValueProxy.Create(amount));
				}

				if (subtract)
				{
					// Example with initial balance 100: amount 30 leaves 70; then 90 is at least
					// 70, so only 70 is applied and the balance becomes 0.
					if (limitToBalance && amount >= balance)
					{
						amount = balance;
						balance = 0.0;
					}
					else
					{
						balance -= amount;
					}
				}
				else if (limitToBalance && amount <= -balance)
				{
					// When adding, with balance 50 an amount of -80 is cut to -50 and the balance
					// becomes 0.
					amount = -balance;
					balance = 0.0;
				}
				else
				{
					balance += amount;
				}

				if (showApplied)
				{
					calcValueArray.SetItem(i, appliedColumn, RuntimeValueProxy.Create(amount));
				}

				if (showBalance)
				{
					calcValueArray.SetItem(i, balanceColumn, RuntimeValueProxy.Create(balance));
				}
			}

			if (hasErrors)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return RuntimeValueProxy.Proxy.CreateValue(calcValueArray);
		}
	}
}
