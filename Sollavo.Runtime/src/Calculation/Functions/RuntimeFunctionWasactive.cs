/*
 * Collects an optional workbook name for WASACTIVE. More than one argument records an error event,
 * and the first argument, if present, is resolved and converted to a string. Any error from either
 * step returns the invalid-value error before Implementation is reached.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(497)]
    public class RuntimeFunctionWasactive : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var is_error = false;

            // A wrong count does not return at once. The flag is set and the first argument is
            // still converted, so the single error return below covers both cases.
            if (arguments.NumArguments > 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function WASACTIVE");
                is_error = true;
            }

            string argWorkbookName;
            if (arguments.NumArguments > 0)
            {
                argWorkbookName = context.ResolveAndConvertToString(arguments.Arg0, ref is_error);
            }
            else
            {
                // With no arguments the name passed on is null.
                argWorkbookName = null;
            }
            if(is_error)
            {
                return Values.RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            
            return Implementation(context, argWorkbookName);
        }

        public Variant Implementation(IRuntimeFunctionContext context, string argWorkbookName)
        {
            return Values.RuntimeValueProxy.HandleNotImplemented("WASACTIVE not implemented");
        }
    }
}
