/*
 * Registers REPLACEB for four arguments; any other argument count records an error event and
 * returns an invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	[FunctionMetadata(207)]
	public class RuntimeFunctionReplaceb : IRuntimeFunction
	{
		public Variant Call(
			IRuntimeFunctionContext context,
			FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 4)
			{
				context.RecordErrorEvent("wrong number of arguments to function REPLACEB");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			return Implementation(
				context,
				arguments.Arg0,
				arguments.Arg1,
				arguments.Arg2,
				arguments.Arg3);
		}

		/// <summary>
		/// All four argument values are ignored, and the result always comes from
		/// RuntimeValueProxy.HandleNotImplemented.
		/// </summary>
		public Variant Implementation(
			IRuntimeFunctionContext context,
			Variant orig_text,
			Variant start_position,
			Variant num_bytes,
			Variant repl_text)
		{
			return RuntimeValueProxy.HandleNotImplemented(
				"REPLACEB not implemented");
		}
	}
}
