/*
 * Resolves ASO's single argument as an array or empty: an array comes back wrapped in an
 * ArrayResolvedView bound to the calling context, an empty argument gives StickyEmpty, and
 * anything else records an error and returns an invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
	/// <summary>
	/// ASO wraps an array in a resolved view; an empty argument gives a sticky empty value instead
	/// of an error.
	/// </summary>
	[FunctionMetadata(498)]
	public class RuntimeFunctionAso : IRuntimeFunction
	{
		public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
		{
			if (arguments.NumArguments != 1)
			{
				context.RecordErrorEvent("wrong number of arguments to function ASO");
				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			// Passes just the one argument on, since the count check has already ruled out any
			// others.
			return Implementation(context, arguments.Arg0);
		}

		public Variant Implementation(IRuntimeFunctionContext context, Variant Arg)
		{
			IValueArray valueArray = ResolveArrayOrEmptyVisitor.Resolve(context, Arg, out var empty);
			if (valueArray == null)
			{
				// The empty flag is read only when no array was resolved.
				if (empty)
				{
					return RuntimeValueProxy.StickyEmpty;
				}

				context.RecordErrorEvent("Expected an array");
				return RuntimeValueProxy.Proxy.CreateValue(CalcValueError.InvalidValue);
			}

			// The view keeps the context along with the array.
			return RuntimeValueProxy.Proxy.CreateValue(new ArrayResolvedView(context, valueArray));
		}
	}
}
