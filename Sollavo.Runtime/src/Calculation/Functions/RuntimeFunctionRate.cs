/*
 * Checks the argument count for the spreadsheet function RATE and passes an acceptable call to
 * Implementation; otherwise it records an error event and returns the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(60)]
    public class RuntimeFunctionRate : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Three to six arguments pass, while two or seven fail here, so a call through Call
            // reaches Implementation only with three to six arguments.
            if (arguments.NumArguments < 3 || arguments.NumArguments > 6)
            {
                context.RecordErrorEvent("wrong number of arguments to function RATE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("RATE not implemented");
        }
    }
}
