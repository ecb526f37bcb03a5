/*
 * Registers MDELRECORDS with one to four arguments: Call records an error event for any other
 * count, and Implementation returns what RuntimeValueProxy.HandleNotImplemented gives for its
 * fixed message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(539)]
    public class RuntimeFunctionMdelrecords : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Only the count is checked here; argument values are not inspected before delegating.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function MDELRECORDS");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) =>
            RuntimeValueProxy.HandleNotImplemented("MDELRECORDS not implemented");
    }
}
