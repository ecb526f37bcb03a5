/*
 * Accepts between 1 and 30 arguments for Region and answers each valid call with the value proxy's
 * not-implemented result.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1017)]
	public class RuntimeFunctionRegion : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			// Counts outside 1 to 30 log an error event and return the invalid-value error before
			// the argument list is touched.
			if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
			{
				context.RecordErrorEvent("wrong number of arguments to function Region");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments );
		}
		public Variant Implementation( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments )
		{
			return RuntimeValueProxy.HandleNotImplemented("Region not implemented");
		}
	}
}
