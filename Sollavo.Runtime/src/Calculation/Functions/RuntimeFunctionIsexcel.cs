/*
 * Always answers false when called with zero or one argument; with more than one it records an
 * error event and returns the invalid-value error.
 */
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Isexcel)]
    public class RuntimeFunctionIsexcel : IRuntimeFunction
    {
        // ReSharper disable once UnusedParameter.Local
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments > 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function ISEXCEL");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            else
                return Implementation(context, arguments);
        }

        /// <summary>
        /// The arguments are never resolved or inspected, so even a single argument holding an
        /// error still gives false.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return Variant.False;
        }
    }
}
