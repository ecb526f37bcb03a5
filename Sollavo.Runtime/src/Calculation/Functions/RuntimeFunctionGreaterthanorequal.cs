/*
 * Implements greater-than-or-equal: both operands go to a shared comparer through the left value's
 * Accept.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1006)]
	public class RuntimeFunctionGreaterthanorequal : IRuntimeFunction
	{
		/// <summary>
		/// Equal and greater outcomes both yield true and only less yields false; this is the only
		/// difference from the greater-than comparer.
		/// </summary>
		public class FuzzyGreaterThanOrEqualComparer : FuzzyComparisonDispatcher
		{
			public FuzzyGreaterThanOrEqualComparer() : base(true, true)
			{
			}
			protected override Variant GreaterResult() => Variant.True;
			protected override Variant LessResult() => Variant.False;
			protected override Variant EqualResult() => Variant.True;
			/// <summary>
			/// Any result that is not the boolean true, including non-boolean values, is classified
			/// as not equal.
			/// </summary>
			protected override bool IsEqualResult(Variant result) => result.IsBool && result.ActualValue<bool>();
			protected override bool NotEqualResult(Variant result) => !result.IsBool || !result.ActualValue<bool>();
		}
		/// <summary>
		/// Built once when the type is first used and reused by each call.
		/// </summary>
		private static FuzzyGreaterThanOrEqualComparer _comparer = new FuzzyGreaterThanOrEqualComparer();

		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function GreaterThanOrEqual");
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
