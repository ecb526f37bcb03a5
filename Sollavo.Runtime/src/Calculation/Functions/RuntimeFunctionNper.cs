/*
 * Checks the argument count for the spreadsheet function NPER and passes an acceptable call to
 * Implementation; otherwise it records an error event and returns the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(58)]
    public class RuntimeFunctionNper : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Three to five arguments pass, while two or six fail here, so a call through Call
            // reaches Implementation only with three, four or five arguments.
            if (arguments.NumArguments < 3 || arguments.NumArguments > 5)
            {
                context.RecordErrorEvent("wrong number of arguments to function NPER");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("NPER not implemented");
        }
    }
}
