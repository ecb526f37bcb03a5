using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    // arg1 can be single cell or an array, arg2 can be a single number index, or an array of rows.
    // the detailed definition of A(;) function
    [FunctionMetadata(428)]
    public class RuntimeFunctionA : IRuntimeFunction
    {
        /// <summary>
        /// Always reports not implemented, whatever the arguments.
        /// </summary>
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return RuntimeValueProxy.HandleNotImplemented("A not implemented");
        }

        /// <summary>
        /// A wrong count gives an invalid-value error before the not-implemented path is reached.
        /// </summary>
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function A");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }
    }
}
