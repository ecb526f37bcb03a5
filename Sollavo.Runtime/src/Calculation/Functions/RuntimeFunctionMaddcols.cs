using JetBrains.Annotations;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
	/// <summary>
	/// Implements the MADDCOLS function.
	/// MADDCOLS( datatable, number_of_columns [,[start_column][, [source_range][, display]] ] )
	/// </summary>
	[FunctionMetadata(479)]
	public class RuntimeFunctionMaddcols : IRuntimeFunction
	{
		/// <summary>
		/// Called when the function is triggered.
		/// </summary>
		/// <param name="context">The context in which the function is evaluated.</param>
		/// <param name="arguments">The arguments to the function.</param>
		/// <returns>A value wrapping the proxy object that represents the computed result.</returns>
		public Variant Call([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			// The argument count is checked even though the function is not implemented, so calls
			// with a bad count record a different error.
			if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
			{
				context.RecordErrorEvent("wrong number of arguments to function MADDCOLS");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}
			return Implementation(context, arguments);
		}

		/// <summary>
		/// Implements the behaviour of the function.
		/// </summary>
		/// <param name="context">The runtime context in which the function is evaluated.</param>
		/// <param name="arguments">The arguments to the function.</param>
		/// <returns>The result.</returns>
		public Variant Implementation([NotNull] IRuntimeFunctionContext context, [NotNull] FunctionArguments<Variant> arguments)
		{
			// Every valid call goes to the not-implemented handler; no columns are ever added.
			return RuntimeValueProxy.HandleNotImplemented("MADDCOLS not implemented");
		}
	}
}
