/*
 * Implements the less-than operator. The left operand's Accept dispatches both values to a shared
 * comparer, which turns the comparison outcome into a boolean.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1007)]
	public class RuntimeFunctionLessthan : IRuntimeFunction
	{
		/// <summary>
		/// Only the less outcome maps to true; greater and equal both give false.
		/// </summary>
		public class FuzzyLessThanComparer : FuzzyComparisonDispatcher
		{
			public FuzzyLessThanComparer() : base(true, true)
			{
			}
			protected override Variant GreaterResult() => Variant.False;
			protected override Variant LessResult() => Variant.True;
			protected override Variant EqualResult() => Variant.False;
			/// <summary>
			/// The equality check accepts only a boolean true result; its counterpart reports not
			/// equal for false or for any non-boolean.
			/// </summary>
			protected override bool IsEqualResult(Variant result) => result.IsBool && result.ActualValue<bool>();
			protected override bool NotEqualResult(Variant result) => !result.IsBool || !result.ActualValue<bool>();
		}
		private static FuzzyLessThanComparer _comparer = new FuzzyLessThanComparer();

		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Any count other than two logs an error event and returns the invalid-value error.
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function LessThan");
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
