/*
 * Implements the entry point for DBCS. Call requires exactly one argument, recording an error
 * event and returning the invalid-value error otherwise. It passes Arg0 to Implementation, which
 * returns the result of RuntimeValueProxy.HandleNotImplemented.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer DBCS((Text As Text))
	[FunctionMetadata(215)]
	public class RuntimeFunctionDbcs : IRuntimeFunction
	{

		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 1)
			{
				context.RecordErrorEvent("wrong number of arguments to function DBCS");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments.Arg0);
		}

		public Variant Implementation(IRuntimeFunctionContext context, Variant text)
			=> RuntimeValueProxy.HandleNotImplemented("DBCS not implemented");
	}
}
