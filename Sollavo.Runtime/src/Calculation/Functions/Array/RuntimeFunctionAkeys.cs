/*
 * Handles AKEYS calls. Call accepts exactly one argument; otherwise it records an error event and
 * returns the invalid-value error. It passes that argument to Implementation, which returns
 * whatever RuntimeValueProxy.HandleNotImplemented produces for its message.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//AKEYS: array - keys of array, or empty if it has no keys
	//https://msdn.microsoft.com/en-us/library/ff678747.aspx
	[FunctionMetadata(462)]
	public class RuntimeFunctionAkeys : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 1)
			{
				context.RecordErrorEvent("wrong number of arguments to function AKEYS");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			// Arg0 is passed straight through, without first resolving it to an array.
			return Implementation(context, arguments.Arg0);
		}

		public Variant Implementation(IRuntimeFunctionContext context, Variant Array)
		{
			return RuntimeValueProxy.HandleNotImplemented("AKEYS not implemented");
		}
	}
}
