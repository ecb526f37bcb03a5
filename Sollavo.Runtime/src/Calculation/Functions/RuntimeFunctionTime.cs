/*
 * Entry point for TIME: it requires hour, minute and second arguments and forwards all three to a
 * handler that reads none of them.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Time">Time</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.Time)]
    public class RuntimeFunctionTime : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Exactly three arguments are required; any other count records an error event and
            // returns the invalid-value error.
            if (arguments.NumArguments != 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function TIME");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments.Arg0, arguments.Arg1, arguments.Arg2);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant hour, Variant minute, Variant second)
        {
            // hour, minute and second are all ignored; the result is what HandleNotImplemented
            // returns for this message.
            return RuntimeValueProxy.HandleNotImplemented("TIME not implemented");
        }
    } // RuntimeFunctionTime (class)
}   // namespace
