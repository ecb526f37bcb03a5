/*
 * Guards calls to the VARP function: Call accepts only an argument count in range and then passes
 * the context and arguments unchanged to Implementation, whose Variant becomes the result.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(194)]
    public class RuntimeFunctionVarp : IRuntimeFunction
    {
        #region Interface IRuntimeFunction

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) 
        {
            // Both bounds are inclusive, so 1 and 30 arguments pass; 0 or 31 record an error event
            // and yield the invalid-value error instead.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function VARP");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) 
        {
           return RuntimeValueProxy.HandleNotImplemented("VARP not implemented");
        }

        #endregion
    }
}
