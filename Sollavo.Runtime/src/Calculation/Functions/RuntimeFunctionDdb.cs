/*
 * Checks the argument count for the spreadsheet function DDB and passes an acceptable call to
 * Implementation; otherwise it records an error event and returns the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(144)]
    public class RuntimeFunctionDdb : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Four or five arguments pass, while three or six fail here, so a call through Call
            // reaches Implementation only with four or five arguments.
            if (arguments.NumArguments < 4 || arguments.NumArguments > 5)
            {
                context.RecordErrorEvent("wrong number of arguments to function DDB");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("DDB not implemented");
        }
    }
}
