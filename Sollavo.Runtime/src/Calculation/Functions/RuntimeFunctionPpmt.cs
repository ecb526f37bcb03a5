/*
 * Checks the argument count for the spreadsheet function PPMT and passes an acceptable call to
 * Implementation; otherwise it records an error event and returns the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(168)]
    public class RuntimeFunctionPpmt : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Four to six arguments pass, while three or seven fail here, so a call through Call
            // reaches Implementation only with four, five or six arguments.
            if (arguments.NumArguments < 4 || arguments.NumArguments > 6)
            {
                context.RecordErrorEvent("wrong number of arguments to function PPMT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("PPMT not implemented");
        }
    }
}
