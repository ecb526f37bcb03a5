/*
 * Registers ASIZE, which checks for exactly one argument and then returns the not-implemented
 * result without computing anything.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	[FunctionMetadata(389)]
	public class RuntimeFunctionAsize : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Any other argument count records an error event and returns the invalid-value error.
			if (arguments.NumArguments != 1)
			{
				context.RecordErrorEvent("wrong number of arguments to function ASIZE");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments.Arg0);
		}

		public Variant Implementation(IRuntimeFunctionContext context, Variant Array)
		{
			return RuntimeValueProxy.HandleNotImplemented("ASIZE not implemented");
		}
	}
}
