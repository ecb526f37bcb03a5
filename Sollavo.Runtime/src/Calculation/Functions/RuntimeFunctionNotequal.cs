/*
 * Implements the not-equal operator through a shared comparer, which the left operand dispatches
 * on together with the right.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1010)]
	public class RuntimeFunctionNotequal : IRuntimeFunction
	{
		/// <summary>
		/// Both greater and less outcomes yield true, so only an equal comparison gives false.
		/// </summary>
		public class FuzzyNotEqualComparer : FuzzyComparisonDispatcher
		{
			public FuzzyNotEqualComparer() : base(true, true)
			{
			}
			protected override Variant GreaterResult() => Variant.True;
			protected override Variant LessResult() => Variant.True;
			protected override Variant EqualResult() => Variant.False;
			/// <summary>
			/// These two classifiers are complements: a boolean true is equal, and everything else,
			/// non-booleans included, is not equal.
			/// </summary>
			protected override bool IsEqualResult(Variant result) => result.IsBool && result.ActualValue<bool>();
			protected override bool NotEqualResult(Variant result) => !result.IsBool || !result.ActualValue<bool>();
		}
		/// <summary>
		/// Created once and shared by all calls.
		/// </summary>
		private static FuzzyNotEqualComparer _comparer = new FuzzyNotEqualComparer();

		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function NotEqual");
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
