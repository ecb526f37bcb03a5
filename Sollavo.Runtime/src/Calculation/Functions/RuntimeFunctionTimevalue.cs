/*
 * Entry point for TIMEVALUE: it checks for one text argument and passes it to a handler that does
 * not examine it.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;


namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.TimeValue">TimeValue</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.TimeValue)]
    public class RuntimeFunctionTimevalue : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Any count but one records an error event and yields the invalid-value error.
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function TIMEVALUE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant text)
        {
            // The text is left unread; the message goes to HandleNotImplemented and whatever it
            // returns is returned here.
            return RuntimeValueProxy.HandleNotImplemented("TIMEVALUE not implemented");
        }
    } // RuntimeFunctionTimevalue (class)
}   // namespace
