/*
 * Call accepts four to ten arguments. For any other count it records an error event and returns
 * the invalid-value error. Otherwise it calls Implementation, which leaves the arguments unread
 * and returns whatever RuntimeValueProxy.HandleNotImplemented gives for its message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(427)]
    public class RuntimeFunctionShowarray : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // The count is checked before Implementation runs, so a wrong count is reported as an
            // error event rather than through HandleNotImplemented.
            if (arguments.NumArguments < 4 || arguments.NumArguments > 10)
            {
                context.RecordErrorEvent("wrong number of arguments to function SHOWARRAY");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("SHOWARRAY not implemented");
        }
    }
}
