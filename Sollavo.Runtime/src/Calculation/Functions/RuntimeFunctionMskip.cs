/*
 * Produces a MacroControl app-defined value carrying a skip count during macro evaluation. Call
 * requires exactly one argument, and Implementation resolves it to an int through ValueResolver
 * and wraps the number using the runtime variant factory. Outside macro evaluation it returns an
 * IgnoredMacro value wrapping Empty.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(509)]
    public class RuntimeFunctionMskip : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 1)
            {
                context.RecordErrorEvent("wrong number of arguments to function MSKIP");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant NumToSkip)
        {
            if (context.InMacroEvaluation)
            {
                var numToSkip = ValueResolver.ResolveInt(context, NumToSkip);
                // RuntimeValueProxy.Proxy is cast to IRuntimeVariantFactory so it can build both
                // the inner number and the outer app-defined value.
                var factory = (IRuntimeVariantFactory)RuntimeValueProxy.Proxy;
                // An argument that does not resolve to an int becomes int.MaxValue; e.g. 3 gives a
                // MacroControl value holding 3.
                if (!numToSkip.HasValue)
                    return factory.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.MacroControl, factory.CreateValue(int.MaxValue)));
                return factory.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.MacroControl, factory.CreateValue(numToSkip.Value)));
            }
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
