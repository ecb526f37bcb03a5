/*
 * Checks the argument count for the spreadsheet function ROWHEIGHT and passes an acceptable call
 * to Implementation; otherwise it records an error event and returns the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(454)]
    public class RuntimeFunctionRowheight : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // One or two arguments pass, while zero or three fail here, so a call through Call
            // reaches Implementation only with one or two arguments.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function ROWHEIGHT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("ROWHEIGHT not implemented");
        }
    }
}
