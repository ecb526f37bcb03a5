using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// The runtime function LIST. Calls to this function are resolved by the runtime and return a value.
	/// </summary>
	[FunctionMetadata(1018)]
	public class RuntimeFunctionList : IRuntimeFunction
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
			// this function accepts anywhere from 0 to 100 arguments
			if (arguments.NumArguments > 100)
 			{
 				// Zero arguments pass this check, so an empty list is a valid result.
 				context.RecordErrorEvent("wrong number of arguments to function List");
 				return RuntimeValueProxy.RuntimeErrorInvalidValue;
 			}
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
			// The arguments are taken as given, in order, without being resolved first.
			return RuntimeValueProxy.Proxy.CreateValueFromList(arguments.ToArray());
		}
	}
}
