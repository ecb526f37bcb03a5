/*
 * Accepts exactly two operands and answers every valid call with the not-implemented result from
 * the value proxy.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(1015)]
	public class RuntimeFunctionIntersect : IRuntimeFunction
	{
		public Variant Call( IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function Intersect");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments.Arg0, arguments.Arg1 );
		}
		public Variant Implementation( IRuntimeFunctionContext context, Variant Left, Variant Right )
		{
			// Both operands are ignored; this message is what HandleNotImplemented receives for
			// this function.
			return RuntimeValueProxy.HandleNotImplemented("Intersect not implemented");
		}
	}
}
