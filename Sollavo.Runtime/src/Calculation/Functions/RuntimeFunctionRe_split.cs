/*
 * Handles RE_SPLIT calls. A call with two or three arguments goes to Implementation, which returns
 * what HandleNotImplemented gives. Any other argument count records an error event and returns the
 * invalid-value error.
 */
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(398)]
    public class RuntimeFunctionRe_split : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) { if (arguments.NumArguments < 2 || arguments.NumArguments > 3) { context.RecordErrorEvent("wrong number of arguments to function RE_SPLIT"); return RuntimeValueProxy.RuntimeErrorInvalidValue; } return Implementation(context, arguments); }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) { return RuntimeValueProxy.HandleNotImplemented("RE_SPLIT not implemented"); }
    }
}
