using JetBrains.Annotations;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Implements the MADDROWS function.
	/// </summary>
	[FunctionMetadata(477)]
	public class RuntimeFunctionMaddrows : IRuntimeFunction
	{
		public Variant Call([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			// Accepts two or three arguments, which is a different signature from MAADDROWS.
			if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
			{
				context.RecordErrorEvent("wrong number of arguments to function MADDROWS");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		/// <summary>
		/// Implements the function.
		/// </summary>
		/// <param name="context">The function context.</param>
		/// <param name="arguments">The function arguments.</param>
		/// <returns>The computed value of the function.</returns>
		public Variant Implementation([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			// Always goes to the not-implemented handler; no rows are added.
			return RuntimeValueProxy.HandleNotImplemented("MADDROWS not implemented");
		}
	}
}
