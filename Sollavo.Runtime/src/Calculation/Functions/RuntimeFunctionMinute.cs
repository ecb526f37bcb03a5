/*
 * Entry point for MINUTE: it checks for a single argument and forwards it to a handler that leaves
 * it unread.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Minute">Minute</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.Minute)]
    public class RuntimeFunctionMinute : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // A count other than one records an error event and yields the invalid-value error.
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function MINUTE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant serial_number)
        {
            // serial_number is not used; the message is passed to HandleNotImplemented and that
            // call's result is returned.
            return RuntimeValueProxy.HandleNotImplemented("MINUTE not implemented");
        }
    } // RuntimeFunctionMinute (class)
}   // namespace
