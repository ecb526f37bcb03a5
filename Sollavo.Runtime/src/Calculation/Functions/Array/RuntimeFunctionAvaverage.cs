/*
 * Checks the argument count for AVAVERAGE and passes calls with 1 to 30 arguments to
 * Implementation. Any other count records an error event and returns the invalid-value error.
 */
namespace Sollavo.Runtime.Calculation.Functions.Array
{
    using System;

    using Sollavo.Core.Values;
    using Sollavo.Runtime.Calculation.FunctionSupport;
    using Sollavo.Runtime.Calculation.Values;

    [FunctionMetadata(469)]
    public class RuntimeFunctionAvaverage : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Both bounds are inclusive, so 0 or 31 arguments fail here.
            if (arguments.NumArguments >= 1 && arguments.NumArguments <= 30)
            {
                return this.Implementation(context, arguments);
            }
            else
            {
                context.RecordErrorEvent("wrong number of arguments to function AVAVERAGE", System.Array.Empty<object>());
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("AVAVERAGE not implemented");
        }
    }
}
