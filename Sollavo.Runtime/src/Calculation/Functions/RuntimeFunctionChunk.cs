/*
 * Implements CHUNK as a chain of currying visitors that fill a four-slot tuple. This class takes
 * the first argument as an integer, then a text visitor, an integer visitor and
 * CurryReturnBreakArg follow; CurryReturnBreakArg turns an optional fourth argument into a
 * Boolean. Implementation checks both integers and passes all four slots to
 * CalculationStringHelpers.ChunkString. The static visitors are declared in reverse order because
 * each initializer reads the field above it, and reordering them would link in null.
 */
using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer CHUNK((LongText as Text To Chunk), (Length As Number))
	//Parer CHUNK((LongText as Text To Chunk), (Length As Number), (CountWholeWords As Boolean))
	[FunctionMetadata(356)]
	public class RuntimeFunctionChunk : CurryIntSpecial<Tuple<int, string, int, bool>>, IRuntimeFunction
	{
		/// <summary>
		/// ImplementationFor3Args fills the slot where the other positions pass
		/// CurryResult.InvalidValue, and Implementation computes the result after a fourth
		/// argument.
		/// </summary>
		private static readonly ICurryingVisitor<Tuple<int, string, int, bool>> _arg4Visitor = new CurryReturnBreakArg(CurryArgument.Assign4Of4, ImplementationFor3Args, CurryVisitor.CalculatedReturn<Tuple<int, string, int, bool>>(Implementation));

		private static readonly ICurryingVisitor<Tuple<int, string, int, bool>> _arg3Visitor = new CurryIntSpecial<Tuple<int, string, int, bool>>(CurryArgument.Assign3Of4, CurryResult.InvalidValue, _arg4Visitor);

		private static readonly ICurryingVisitor<Tuple<int, string, int, bool>> _arg2Visitor = new CurryTextSpecial<Tuple<int, string, int, bool>>(CurryArgument.Assign2Of4, CurryResult.InvalidValue, _arg3Visitor);

		public RuntimeFunctionChunk()
			 : base(CurryArgument.Assign1Of4, CurryResult.InvalidValue, _arg2Visitor)
		{
		}

		private static Variant Implementation(IRuntimeFunctionContext context, Tuple<int, string, int, bool> state)
		{
			var numChars = state.Item3;
			var delimiter = state.Item1;
			// A 0 in either Item1 or Item3 returns the invalid-value error before ChunkString
			// runs.
			if (numChars < 1 || delimiter < 1)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			return RuntimeValueProxy.Create(CalculationStringHelpers.ChunkString(delimiter, state.Item2, numChars, state.Item4));
		}

		private static Variant ImplementationFor3Args(IRuntimeFunctionContext context, Tuple<int, string, int, bool> state)
		{
			// Item4 is set to false because no fourth argument was given.
			return Implementation(context, Tuple.Create(state.Item1, state.Item2, state.Item3, false));
		}

		private class CurryReturnBreakArg :
			CurryBoolSpecial<Tuple<int, string, int, bool>>
		{
			public CurryReturnBreakArg(Func<IRuntimeFunctionContext, Tuple<int, string, int, bool>, bool, Tuple<int, string, int, bool>> processArgument, Func<IRuntimeFunctionContext, Tuple<int, string, int, bool>, Variant> returnResult, ICurryingVisitor<Tuple<int, string, int, bool>> nextVisitor)
				: base(processArgument, returnResult, nextVisitor)
			{
			}

			public override CurryState<Tuple<int, string, int, bool>> Visit(IRuntimeFunctionContext context, Tuple<int, string, int, bool> state, string value)
			{
				// Any text that parses as a decimal, even "1", is passed on as false, and text
				// that does not parse becomes an invalid-value error.
				if (decimal.TryParse(value, out var parsedNumber))
				{
					return Visit(context, state, false);
				}

				return Visit(context, state, CalcValueError.InvalidValue);
			}

			public override CurryState<Tuple<int, string, int, bool>> Visit(IRuntimeFunctionContext context, Tuple<int, string, int, bool> state, double value)
			{
				// The value is truncated first, so 1.9 is true while 0.99 and 2 are false.
				return Visit(context, state, (int)value == 1);
			}

			public override CurryState<Tuple<int, string, int, bool>> Visit(IRuntimeFunctionContext context, Tuple<int, string, int, bool> state, decimal value)
			{
				// There is no truncation here, so 1.5m is false.
				return Visit(context, state, value == decimal.One);
			}

			public override CurryState<Tuple<int, string, int, bool>> Visit(IRuntimeFunctionContext context, Tuple<int, string, int, bool> state, int value)
			{
				return Visit(context, state, value == 1);
			}
		}
	}
}
