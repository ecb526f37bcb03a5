/*
 * Yields the boolean true as a runtime value for a call with no arguments; any other argument
 * count records an error event and returns the invalid-value error before Implementation runs.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(34)]
    public class RuntimeFunctionTrue : IRuntimeFunction
    {
        #region Interface IRuntimeFunction

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) 
        {
            // Passed by reference so Implementation can flag a failure; Implementation never sets
            // it, so the error branch after the call is not taken.
            bool gotError = false;

            if (arguments.NumArguments != 0)
            {
                context.RecordErrorEvent("wrong number of arguments to function TRUE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            bool resultValue = Implementation(context, ref gotError);
            if (gotError)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            // Call must return a Variant, so the plain bool is turned into one through the
            // context.
            return context.CreateValue(resultValue);
        }

        public bool Implementation(IRuntimeFunctionContext context, ref bool gotError) 
        {
            return true;
        }

        #endregion
    }
}
