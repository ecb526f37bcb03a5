/*
 * Checks that CKDGT gets between one and six arguments. Any other count records an error event and
 * yields the invalid-value error. A valid call goes to Implementation, which returns the result of
 * RuntimeValueProxy.HandleNotImplemented for a fixed message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(438)]
    public class RuntimeFunctionCkdgt : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 6)
            {
                context.RecordErrorEvent("wrong number of arguments to function CKDGT");
                return Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return Values.RuntimeValueProxy.HandleNotImplemented("CKDGT not implemented");
        }
    }
}
