/*
 * Entry point for DAYS360: it validates the argument count and then defers to a handler that
 * ignores the arguments.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Days360">Days360</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.Days360)]
    public class RuntimeFunctionDays360 : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Two or three arguments pass; any other count records an error event and returns the
            // invalid-value error.
            if (arguments.NumArguments < 2 || arguments.NumArguments > 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function DAYS360");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // No argument is read here. The message goes to RuntimeValueProxy.HandleNotImplemented
            // and its result is returned as is.
            return RuntimeValueProxy.HandleNotImplemented("DAYS360 not implemented");
        }
    } // RuntimeFunctionDays360 (class)
} // Sollavo.Runtime.Calculation.Functions namespace
