/*
 * Takes no arguments and, during macro evaluation, returns the view's active record from
 * context.GetViewActiveRecord wrapped in a Variant. Any argument at all causes an error event and
 * an invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(538)]
    public class RuntimeFunctionMselectedrec : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 0)
            {
                context.RecordErrorEvent("wrong number of arguments to function MSELECTEDREC");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context);
        }

        public Variant Implementation(IRuntimeFunctionContext context)
        {
            if(context.InMacroEvaluation)
                return Variant.Create(context.GetViewActiveRecord());
            // Outside macro evaluation the result is an IgnoredMacro app-defined value wrapping
            // Empty.
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
