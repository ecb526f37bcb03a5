/*
 * Accepts WBGET with two to thirty arguments, and records an error event and returns the
 * invalid-value error for any other count. Valid calls go with all their arguments to
 * Implementation, which returns the result of RuntimeValueProxy.HandleNotImplemented for a fixed
 * message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(450)]
    public class RuntimeFunctionWbget : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 2 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function WBGET");
                return Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return Values.RuntimeValueProxy.HandleNotImplemented("WBGET not implemented");
        }
    }
}
