/*
 * Requires exactly one argument, the workbook; any other count records an error event and returns
 * an invalid-value error. A valid call returns whatever RuntimeValueProxy.HandleNotImplemented
 * yields for the MUNLOADWB message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(488)]
    public class RuntimeFunctionMunloadwb : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function MUNLOADWB");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Workbook)
        {
            return RuntimeValueProxy.HandleNotImplemented("MUNLOADWB not implemented");
        }
    }
}
