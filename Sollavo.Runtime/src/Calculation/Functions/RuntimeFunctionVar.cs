/*
 * Guards calls to the VAR function: Call checks that the argument count is in range and only then
 * forwards the context and the unchanged arguments to Implementation, returning its Variant as is.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(46)]
    public class RuntimeFunctionVar : IRuntimeFunction
    {
        #region Interface IRuntimeFunction

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) 
        {
            // Counts from 1 to 30 pass; for example, a call with 31 arguments records the error
            // event and returns the invalid-value error, so Implementation is never reached.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function VAR");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) 
        {
           return RuntimeValueProxy.HandleNotImplemented("VAR not implemented");
        }

        #endregion
    }
}
