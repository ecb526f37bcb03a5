using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// The runtime function COLUMNWIDTH. Calls to this function are resolved by the runtime and return a value.
	/// </summary>
	[FunctionMetadata(453)]
	public class RuntimeFunctionColumnwidth : IRuntimeFunction
	{
		/// <summary>
		/// Main method as defined by the interface <c>IRuntimeFunction</c>. 
		/// </summary>
		/// <param name="context">Provides the context that is needed to process functions at runtime.</param>
		/// <param name="arguments">Provides the arguments of the function as <c>Variant</c>s.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// COLUMNWIDTH accepts one or two arguments; any other count records an error event and
			// returns an invalid value.
			if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function COLUMNWIDTH");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			// Only reached with a valid argument count, so a call with the wrong count gets an
			// invalid value instead of the not-implemented result.
			return this.Implementation(context, arguments);
		}

		/// <summary>
		/// Implementation of the function processing. Available for derived classes.
		/// </summary>
		/// <param name="context">Provides the context that is needed to process functions at runtime.</param>
		/// <param name="arguments">Provides the arguments of the function as <c>Variant</c>s.</param>
		/// <returns>
		/// The result as a <c>Variant</c>.
		/// </returns>
		public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// The arguments are never read, so every valid call gives the same not-implemented
			// result.
			return RuntimeValueProxy.HandleNotImplemented("COLUMNWIDTH not implemented");
		}
	}
}
