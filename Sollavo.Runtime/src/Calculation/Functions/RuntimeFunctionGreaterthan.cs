/*
 * Implements the greater-than operator by handing both operands to a shared comparer, which the
 * left value dispatches on.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1005)]
	public class RuntimeFunctionGreaterthan : IRuntimeFunction
	{
		/// <summary>
		/// Maps the three outcomes of a comparison to booleans; only the greater outcome yields
		/// true.
		/// </summary>
		public class FuzzyGreaterThanComparer : FuzzyComparisonDispatcher
		{
			public FuzzyGreaterThanComparer() : base(true, true)
			{
			}
			protected override Variant GreaterResult() => Variant.True;
			protected override Variant LessResult() => Variant.False;
			protected override Variant EqualResult() => Variant.False;
			/// <summary>
			/// Treats a result as equal only when it is the boolean true. NotEqualResult is its
			/// exact complement, so non-booleans count as not equal.
			/// </summary>
			protected override bool IsEqualResult(Variant result) => result.IsBool && result.ActualValue<bool>();
			protected override bool NotEqualResult(Variant result) => !result.IsBool || !result.ActualValue<bool>();
		}
		/// <summary>
		/// Created once and shared across all calls.
		/// </summary>
		private static FuzzyGreaterThanComparer _comparer = new FuzzyGreaterThanComparer();

		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function GreaterThan");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments.Arg0, arguments.Arg1 );
		}
		public Variant Implementation( IRuntimeFunctionContext context, Variant Left, Variant Right )
		{
			return Left.Accept( context, Right, _comparer );
		}
	}
}
