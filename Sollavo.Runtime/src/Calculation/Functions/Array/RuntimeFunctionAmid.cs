using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	//AMID(array, firstIndex, rows) - Returns a vertical array made from one or more adjacent rows of an array.
	// starting with a specified row position and number of rows.
	//https://support.office.com/en-us/article/amid-function-bc8852aa-eef2-45b2-90c7-ab8f8c482ffc
	[FunctionMetadata(418)]
	public class RuntimeFunctionAmid : IRuntimeFunction
	{
		/// <summary>
		/// Rejects calls with fewer than two or more than three arguments, logging an error event
		/// and returning the invalid-value error.
		/// </summary>
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
			{
				context.RecordErrorEvent("wrong number of arguments to function AMID");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(context, arguments);
		}

		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// No argument is read here. Any call with an accepted argument count returns the
			// not-implemented result.
			return RuntimeValueProxy.HandleNotImplemented("AMID not implemented");
		}
	}
}
