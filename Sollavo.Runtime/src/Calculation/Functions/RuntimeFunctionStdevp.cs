/*
 * Guards calls to the STDEVP function: Call checks the argument count and, only when it lies in
 * range, hands the context and the untouched arguments to Implementation, whose Variant it returns
 * directly.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(193)]
    public class RuntimeFunctionStdevp : IRuntimeFunction
    {
        #region Interface IRuntimeFunction

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) 
        {
            // The inclusive range is 1 to 30; for example 0 or 31 arguments record an error event
            // and yield the invalid-value error without reaching Implementation.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function STDEVP");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) 
        {
           return RuntimeValueProxy.HandleNotImplemented("STDEVP not implemented");
        }

        #endregion
    }
}
