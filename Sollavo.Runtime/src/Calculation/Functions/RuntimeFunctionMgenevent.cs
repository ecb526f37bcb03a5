/*
 * Raises a named event during macro evaluation, built from one to four arguments popped in order:
 * name, data value, from value and to value. Call enforces the count; Implementation resolves the
 * arguments and passes them, with the calling function context's UniformId, to FireGenevent.
 * Outside macro evaluation an IgnoredMacro value wrapping Empty is returned instead.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(521)]
    public class RuntimeFunctionMgenevent : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 4)
            {
                context.RecordErrorEvent("wrong number of arguments to function MGENEVENT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (context.InMacroEvaluation)
            {
                var eventName = ValueResolver.ResolveText(context, arguments.PopArg());
                // Each missing trailing argument becomes Empty; e.g. with two arguments, fromUid
                // and toUid are both Empty.
                var dataValue = arguments.HasArgsRemaining
                    ? ResolveValueVisitor.Resolve(context, arguments.PopArg(), false)
                    : RuntimeValueProxy.Empty;
                var fromUid = arguments.HasArgsRemaining
                    ? ResolveValueVisitor.Resolve(context, arguments.PopArg(), false)
                    : RuntimeValueProxy.Empty;
                var toUid = arguments.HasArgsRemaining
                    ? ResolveValueVisitor.Resolve(context, arguments.PopArg(), false)
                    : RuntimeValueProxy.Empty;

                // The name is checked only after every argument has been popped; a null or empty
                // name returns an invalid-value error and fires nothing.
                if(string.IsNullOrEmpty(eventName))
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;

                context.FireGenevent(eventName, context.FunctionContext.UniformId, dataValue, fromUid, toUid);
                // The resolved data value, or Empty when it was omitted, is the function's result.
                return dataValue;
            }
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
