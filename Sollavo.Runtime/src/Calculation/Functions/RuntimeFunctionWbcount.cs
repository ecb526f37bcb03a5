/*
 * Accepts WBCOUNT only with exactly one argument, and records an error event and returns the
 * invalid-value error otherwise. A valid call passes its argument to Implementation, which returns
 * the result of RuntimeValueProxy.HandleNotImplemented for a fixed message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(482)]
    public class RuntimeFunctionWbcount : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function WBCOUNT");
                return Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant WorkBook)
        {
            return Values.RuntimeValueProxy.HandleNotImplemented("WBCOUNT not implemented");
        }
    }
}
