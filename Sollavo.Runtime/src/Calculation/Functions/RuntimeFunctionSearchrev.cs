/*
 * Registers SEARCHREV for two or three arguments. A count outside that range records an error
 * event and returns an invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(362)]
	public class RuntimeFunctionSearchrev : IRuntimeFunction
	{
		public Variant Call(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
			{
				context.RecordErrorEvent("wrong number of arguments to function SEARCHREV");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			// Arguments are never read; every call with a valid count returns the result of
			// RuntimeValueProxy.HandleNotImplemented.
			return RuntimeValueProxy.HandleNotImplemented("SEARCHREV not implemented");
		}
	}
}
