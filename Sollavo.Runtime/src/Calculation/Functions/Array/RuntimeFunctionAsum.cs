/*
 * Sums the numeric items of an array, either a whole one-dimensional array or one chosen column.
 * Items that do not resolve to numbers are skipped.
 */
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
	[FunctionMetadata(399)]
	public class RuntimeFunctionAsum : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function ASUM");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			IValueArray source = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.PopArg(), out var hasEmpty);
			if (source == null)
			{
				// An empty argument sums to a double zero, while any other argument that does not
				// resolve to an array is an error.
				return hasEmpty ? Variant.ZeroDouble : RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			int column = 0;
			if (arguments.HasArgsRemaining)
			{
				column = ResolveColumnVisitor.Resolve(context, source, arguments.PopArg());
				if (column == 0)
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}
			}

			double total = 0.0;
			if (column == 0)
			{
				// With no column given, an array with no rows or no columns returns an integer
				// zero, and an array that is not one-dimensional is rejected.
				if (source.NumCols == 0 || source.NumRows == 0)
				{
					return Variant.ZeroInt32;
				}

				if (!source.Is1D())
				{
					return RuntimeValueProxy.RuntimeErrorInvalidValue;
				}

				List<double> values = new List<double>();
				bool allFractions = true;
				foreach (Variant item in source.Items)
				{
					double? value = ResolveDoubleVisitor.Resolve(context, item);
					if (value.HasValue)
					{
						if (value.Value > 1.0 || value.Value < 0.0)
						{
							allFractions = false;
						}

						values.Add(value.Value);
					}
				}

				// When every numeric value lies between 0 and 1, each is multiplied by 1000 before
				// summing and the sum is divided by 1000 afterwards; for example 0.1 and 0.2 sum
				// as 100 + 200 = 300, giving 0.3. With no numeric values this path gives 0.
				if (allFractions)
				{
					total = values.Select(x => x * 1000.0).Sum() / 1000.0;
				}
				else
				{
					total = values.Sum();
				}
			}
			else
			{
				// With a column given, only that column is summed, and the array need not be
				// one-dimensional.
				foreach (Variant cellItem in source.ItemsInRange(source.Range.ColumnAt(column)))
				{
					double? value = ResolveDoubleVisitor.Resolve(context, cellItem);
					if (value.HasValue)
					{
						total += value.Value;
					}
				}
			}

			return RuntimeValueProxy.Proxy.CreateValue(total);
		}
	}
}
