using JetBrains.Annotations;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Implements the MADDRECORDS function.
	/// </summary>
	[FunctionMetadata(531)]
	public class RuntimeFunctionMaddrecords : IRuntimeFunction
	{
		/// <summary>
		/// Called when the function is triggered.
		/// </summary>
		/// <param name="context">The context in which the function is evaluated.</param>
		/// <param name="arguments">The arguments to the function.</param>
		/// <returns>A value wrapping the proxy object that represents the computed result.</returns>
		public Variant Call([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			// Exactly two arguments, a detail name and a count, are accepted. Only an incorrect
			// count is reported as an argument error.
			if (arguments.NumArguments != 2)
			{
				context.RecordErrorEvent("wrong number of arguments to function MADDRECORDS");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments.Arg0, arguments.Arg1);
		}

		/// <summary>
		/// Implements the behaviour of the function.
		/// </summary>
		/// <param name="context">The runtime context in which the function is evaluated.</param>
		/// <param name="DetailName">The detail name.</param>
		/// <param name="NumToAdd">The number to add.</param>
		/// <returns>The result.</returns>
		public Variant Implementation([NotNull] IRuntimeFunctionContext context, Variant DetailName, Variant NumToAdd)
		{
			// Both arguments are ignored; every call with two arguments goes to the
			// not-implemented handler.
			return RuntimeValueProxy.HandleNotImplemented("MADDRECORDS not implemented");
		}
	}
}
