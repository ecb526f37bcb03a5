/*
 * AVUNIQUEI does the same deduplication as AVUNIQUE, using the same argument checks, key rules and
 * the shared GenerateUniqueIndices. Instead of the rows themselves, it returns a one-column array
 * of their 1-based row numbers. Each result row is linked back to the source row it names through
 * row associations.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;
using System.Linq;
using static Sollavo.Core.FunctionId;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata(AVUNIQUEI)]
	public class RuntimeFunctionAvuniquei : IRuntimeFunction
	{
		public Variant Call(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			// Anything outside 1 to 30 arguments is logged and yields the invalid-value result.
			if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function AVUNIQUEI");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		public Variant Implementation(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			int numKeys = (arguments.NumArguments - 1);
			int[] keyNums = new int[Math.Max(numKeys, 1)];

			var array = ResolveArrayOrEmptyVisitor.Resolve(context, arguments.Arg0, out bool empty);
			if (empty)
			{
				return RuntimeValueProxy.StickyEmpty;
			}
			if (array is null)
			{
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			for (int i = 0; i < numKeys; ++i)
			{
				int num = ResolveColumnVisitor.ResolveAllowNeg(context, array, arguments.Arg(i + 1));
				if (num == 0)
				{
					return RuntimeValueProxy.Empty;
				}
				keyNums[i] = num;
			}
			// With no key arguments, uniqueness is judged on column 1 alone.
			if (numKeys == 0)
			{
				keyNums[0] = 1;
			}

			int[] rowNums = RuntimeFunctionAvunique.GenerateUniqueIndices(
				array,
				keyNums,
				context,
				SortAndGroupValueComparison.Visitor);
			// For keys B,A,B,C this array holds the numbers 1, 2 and 4.
			var result = new CalcValueArray(rowNums.Select(RuntimeValueProxy.Create).ToArray(), true);
			// put the correct associations on it
			var rowNumsList = rowNums.ToList();
			// The mapping sends result row i to source row rowNumsList[i - 1], so result row 3
			// above is associated with source row 4.
			var associations = new MappedRowAssociations(
				array,
				i => rowNumsList[i - 1],
				rowNumsList.Count);
			result.SetRowAssociationSource(associations);
			return RuntimeValueProxy.Proxy.CreateValue(result);
		}
	}
}
