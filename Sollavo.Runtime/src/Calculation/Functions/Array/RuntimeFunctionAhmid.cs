using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//AHMID(array, firstindex, cols) - Returns a horizontal array made from one or more adjacent columns of an array,
	// starting with a specified column position and number of columns.
	[FunctionMetadata(420)]
	public class RuntimeFunctionAhmid : IRuntimeFunction
	{
		/// <summary>
		/// Rejects calls with fewer than two or more than three arguments, logging an error event
		/// and returning the invalid-value error.
		/// </summary>
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
			{
				context.RecordErrorEvent("wrong number of arguments to function AHMID");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// No argument is read here. Any call with an accepted argument count returns the
			// not-implemented result.
			return RuntimeValueProxy.HandleNotImplemented("AHMID not implemented");
		}
	}
}
