/*
 * Implements the entry point for DOSNAME. Call proceeds only when the argument count is zero;
 * otherwise it records an error event and returns the invalid-value error. Implementation returns
 * the result of RuntimeValueProxy.HandleNotImplemented.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	//Parer DOSNAME((Path As Text), (OpenType As Number = 0))
	[FunctionMetadata(471)]
	public class RuntimeFunctionDosname : IRuntimeFunction
	{

		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 0)
			{
				context.RecordErrorEvent("wrong number of arguments to function DOSNAME");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context);
		}

		public Variant Implementation(IRuntimeFunctionContext context)
			=> RuntimeValueProxy.HandleNotImplemented("DOSNAME not implemented");
	}
}
