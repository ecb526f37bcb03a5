/*
 * Implements the entry point for CONCATENATE. Call accepts between 2 and 30 arguments; outside
 * that range it records an error event and returns the invalid-value error. Otherwise it forwards
 * to Implementation, which returns what RuntimeValueProxy.HandleNotImplemented gives for its
 * message.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer CONCATENATE((Text 1 As Text To Join), ...)
	//(any number of arguments)
	[FunctionMetadata(336)]
    public class RuntimeFunctionConcatenate : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function CONCATENATE");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
			=> RuntimeValueProxy.HandleNotImplemented("CONCATENATE not implemented");
    }
}
