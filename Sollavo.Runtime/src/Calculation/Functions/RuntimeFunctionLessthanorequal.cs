/*
 * Implements less-than-or-equal by letting the left operand dispatch itself and the right operand
 * to a comparer instance shared by all calls.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1008)]
	public class RuntimeFunctionLessthanorequal : IRuntimeFunction
	{
		/// <summary>
		/// Less and equal outcomes yield true and greater yields false, mirroring the
		/// greater-than-or-equal comparer.
		/// </summary>
		public class FuzzyLessThanOrEqualComparer : FuzzyComparisonDispatcher
		{
			public FuzzyLessThanOrEqualComparer() : base(true, true)
			{
			}
			protected override Variant GreaterResult() => Variant.False;
			protected override Variant LessResult() => Variant.True;
			protected override Variant EqualResult() => Variant.True;
			/// <summary>
			/// Only a boolean true counts as an equal result; false and non-boolean values fall to
			/// NotEqualResult.
			/// </summary>
			protected override bool IsEqualResult(Variant result) => result.IsBool && result.ActualValue<bool>();
			protected override bool NotEqualResult(Variant result) => !result.IsBool || !result.ActualValue<bool>();
		}

		private static FuzzyLessThanOrEqualComparer _comparer = new FuzzyLessThanOrEqualComparer();

		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function LessThanOrEqual");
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
