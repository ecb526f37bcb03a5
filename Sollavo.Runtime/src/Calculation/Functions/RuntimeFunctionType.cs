/*
 * Provides the one-argument TYPE entry point. Call checks the argument count and, when it is
 * wrong, records an error and returns the invalid-value error. Otherwise it passes Arg0 to
 * Implementation.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Variant = Sollavo.Core.Values.Variant;

namespace Sollavo.Runtime.Calculation.Functions
{

    [FunctionMetadata(86)]
    public class RuntimeFunctionType : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1) // 参数个数不等于1时返回错误。
            {
                context.RecordErrorEvent("wrong number of arguments to function TYPE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0);
        }
        public Variant Implementation(IRuntimeFunctionContext context, Variant expression)
        {
            // The expression is never inspected; every valid call ends in HandleNotImplemented
            // with this message.
            return RuntimeValueProxy.HandleNotImplemented("TYPE not implemented");
        }
    }
}
