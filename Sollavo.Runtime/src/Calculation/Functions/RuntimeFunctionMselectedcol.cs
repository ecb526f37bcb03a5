/*
 * Requires exactly two arguments and otherwise logs an error event and returns an invalid-value
 * error. With two, Call passes them to Implementation, whose result is whatever
 * RuntimeValueProxy.HandleNotImplemented returns for the MSELECTEDCOL message.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(459)]
    public class RuntimeFunctionMselectedcol : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function MSELECTEDCOL");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Left, Variant Right)
        {
            return RuntimeValueProxy.HandleNotImplemented("MSELECTEDCOL not implemented");
        }
    }
}
