/*
 * Provides the zero-argument NA entry point: Call rejects any non-empty argument list and
 * otherwise hands off to Implementation, which reports the function as not implemented.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(10)]
    public class RuntimeFunctionNa : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Even a single argument is recorded as an error on the context and yields the
            // invalid-value error.
            if (arguments.NumArguments != 0)
            {
                context.RecordErrorEvent("wrong number of arguments to function NA");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context);
        }

        public Variant Implementation(IRuntimeFunctionContext context)
        {
            return RuntimeValueProxy.HandleNotImplemented("NA not implemented");
        }
    }
}
