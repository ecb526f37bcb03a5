/*
 * Implements a choose-style function in which the first argument selects one of the later
 * arguments by 1-based position. Call pops that index and passes the remaining arguments to the
 * visitor as state. The visit overload for the index's value then decides the result: an error is
 * passed through, an integer picks one argument, and an array yields an element-wise choice.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// https://support.microsoft.com/en-us/office/choose-function-fc5c184f-cb62-4ec3-b5f8-3a1b4eefc707
	/// </summary>
	[FunctionMetadata(100)]
	public class RuntimeFunctionChoose : RuntimeValueVisitorWithStateResolvedInt<IRuntimeFunctionContext,FunctionArguments<Variant>,Variant>, IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// An index alone with no choices is rejected before any visiting.
			if (arguments.NumArguments < 2)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			return arguments.PopArg().Accept(context, arguments, this);
		}

		public override Variant Visit(IRuntimeFunctionContext context, FunctionArguments<Variant> state, CalcValueError value)
		{
			return RuntimeValueProxy.Create(value);
		}

		public override Variant Visit(IRuntimeFunctionContext context, FunctionArguments<Variant> state, IValueArray value)
		{
			// The choices are resolved up front, so the element-wise array can read plain values
			// for every element.
			var args = state.ToArray();

			// resolve references
			for (var i = 0; i < args.Length; i++)
				args[i] = context.DeepResolveToValue(args[i]);

			var result = new ArrayElementwiseChoose(value, args, context);
			return RuntimeValueProxy.Proxy.CreateValue(result);
		}

		public override Variant Visit(IRuntimeFunctionContext context, FunctionArguments<Variant> state, int value)
		{
			// The index has already been popped, so state.NumArguments counts only the choices.
			// For example, with three choices, an index of 4 or 0 returns the invalid-value error.
			if (value < 1 || value > state.NumArguments)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;

			// this visit method behaves like an array with 1 dimension of size <arguments.NumArguments>
			return state.Arg(value-1);
		}
	}
}
