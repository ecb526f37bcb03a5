using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// The runtime function MAKEKEY. Calls to this function are resolved by the runtime and return a value.
	/// </summary>
	[FunctionMetadata(537)]
	public class RuntimeFunctionMakekey : IRuntimeFunction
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
			// Only an upper limit of two is checked, so a call with no arguments is accepted.
			if (arguments.NumArguments > 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function MAKEKEY");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			// Only reached with at most two arguments, so any larger count gets an invalid value
			// instead.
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
			// The arguments are never read, so every accepted call gives the same not-implemented
			// result.
			return RuntimeValueProxy.HandleNotImplemented("MAKEKEY not implemented");
		}
	}
}
