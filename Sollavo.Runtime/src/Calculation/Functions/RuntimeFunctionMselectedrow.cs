/*
 * Checks for exactly two arguments and forwards them to Implementation. During macro evaluation
 * that returns the view's active record from GetViewActiveRecord as a Variant, and otherwise an
 * IgnoredMacro value wrapping Empty.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(458)]
    public class RuntimeFunctionMselectedrow : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Any count other than two is logged through RecordErrorEvent and returns an
            // invalid-value error before Implementation runs.
            if (arguments.NumArguments != 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function MSELECTEDROW");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments.Arg0, arguments.Arg1);
        }

        public Variant Implementation(IRuntimeFunctionContext context, Variant Above, Variant Below)
        {
            if(context.InMacroEvaluation)
                return Variant.Create(context.GetViewActiveRecord());
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
