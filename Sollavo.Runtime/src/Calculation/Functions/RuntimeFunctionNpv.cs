/*
 * Checks the argument count for the spreadsheet function NPV and passes an acceptable call to
 * Implementation; otherwise it records an error event and returns the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(11)]
    public class RuntimeFunctionNpv : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Any count from 1 to 30 passes, while zero or 31 fail here, so a call through Call
            // reaches Implementation only with at least one argument.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function NPV");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("NPV not implemented");
        }
    }
}
