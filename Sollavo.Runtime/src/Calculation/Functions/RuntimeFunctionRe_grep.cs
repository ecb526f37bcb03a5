/*
 * Handles RE_GREP calls. A call with fewer than two or more than three arguments records an error
 * event and returns the invalid-value error. Otherwise Implementation returns whatever
 * RuntimeValueProxy.HandleNotImplemented gives for its message.
 */
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(396)]
    public class RuntimeFunctionRe_grep : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) { if (arguments.NumArguments < 2 || arguments.NumArguments > 3) { context.RecordErrorEvent("wrong number of arguments to function RE_GREP"); return RuntimeValueProxy.RuntimeErrorInvalidValue; } return Implementation(context, arguments); }
        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments) { return RuntimeValueProxy.HandleNotImplemented("RE_GREP not implemented"); }

    }
}
