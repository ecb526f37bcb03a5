/*
 * Implements FALSE, a function that takes no arguments and returns the boolean false as a runtime
 * value.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(35)]
	public class RuntimeFunctionFalse : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			bool gotError = false;
			// Any argument at all records an error event and yields the invalid-value error
			// instead of false.
			if (arguments.NumArguments != 0)
			{
				context.RecordErrorEvent("wrong number of arguments to function FALSE");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			// Implementation leaves gotError unchanged, so Call returns the value created from
			// false.
			var result = Implementation( context, ref gotError );
			if (gotError)
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			return context.CreateValue(result);
		}
		public bool Implementation( IRuntimeFunctionContext context, ref bool gotError )
		{
			return false;
		}
	}
}
