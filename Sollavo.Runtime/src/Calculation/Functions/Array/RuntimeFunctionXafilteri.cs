/*
 * Call accepts one or two arguments. For any other count it records an error event naming
 * XAFILTERI and returns the invalid-value error. Otherwise it calls Implementation, which does not
 * read the arguments and returns the result of RuntimeValueProxy.HandleNotImplemented.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // the detailed definition of XAFILTERI(A;B...) function
    [FunctionMetadata(433)]
    public class RuntimeFunctionXafilteri : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Counts 0 and 3 or more fail here, before Implementation is reached.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function XAFILTERI");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("XAFILTERI not implemented");
        }
    }
}
