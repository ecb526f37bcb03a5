/*
 * Requires exactly two arguments, a formula and a destination, logging an error event and
 * returning an invalid-value error otherwise. A valid call returns whatever
 * RuntimeValueProxy.HandleNotImplemented yields for the MSETFORMULA message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(516)]
    public class RuntimeFunctionMsetformula : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function MSETFORMULA");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Formula, Variant Destination)
        {
            return RuntimeValueProxy.HandleNotImplemented("MSETFORMULA not implemented");
        }
    }
}
