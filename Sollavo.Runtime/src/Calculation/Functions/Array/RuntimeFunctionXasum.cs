/*
 * Call allows only one or two arguments. Other counts record an error event naming XASUM and
 * return the invalid-value error. Valid calls go to Implementation, which ignores both its context
 * and arguments and returns whatever RuntimeValueProxy.HandleNotImplemented produces for its
 * message.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // the detailed definition of XASUM(A;B...) function
    [FunctionMetadata(432)]
    public class RuntimeFunctionXasum : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Checking the range first means a bad count is logged through the context even though
            // Implementation never reads the arguments.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function XASUM");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("XASUM not implemented");
        }
    }
}
