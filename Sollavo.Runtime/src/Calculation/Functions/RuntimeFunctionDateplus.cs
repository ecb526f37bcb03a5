/*
 * Implements the entry point for DATEPLUS. Call accepts one to three arguments and, for any other
 * count, records an error event and returns the invalid-value error. Otherwise it passes the
 * arguments to Implementation, which returns the result of RuntimeValueProxy.HandleNotImplemented
 * for its message.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer DATEPLUS((StartDate As Date), (Days As Number))
	//Parer DATEPLUS((StartDate As Date), (Months As Number), (Years As Number))
	[FunctionMetadata(449)]
    public class RuntimeFunctionDateplus : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 1 || arguments.NumArguments > 3)
			{
				context.RecordErrorEvent("wrong number of arguments to function DATEPLUS");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
			=> RuntimeValueProxy.HandleNotImplemented("DATEPLUS not implemented");
    }
}
