/*
 * Marks the end of a macro: during macro evaluation it returns a macro-control value wrapping
 * zero, and otherwise an ignored-macro marker wrapping empty.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(510)]
    public class RuntimeFunctionMend : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // MEND takes no arguments; any argument records an error event and returns the
            // invalid-value error.
            if (arguments.NumArguments != 0)
            {
                context.RecordErrorEvent("wrong number of arguments to function MEND");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context);
        }

        public Variant Implementation(IRuntimeFunctionContext context)
        {
            if (context.InMacroEvaluation)
            {
                return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.MacroControl, Variant.ZeroInt32));
            }
            
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
