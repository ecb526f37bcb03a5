/*
 * Checks that a MIRR call has exactly three arguments and hands them to Implementation as separate
 * values; any other count records an error event and returns the invalid-value error.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(61)]
    public class RuntimeFunctionMirr : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments != 3)
            {
                context.RecordErrorEvent("wrong number of arguments to function MIRR");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // Arg0, Arg1 and Arg2 map in order to cash_flow, finance_rate and reinvest_rate, and
            // the count check above guarantees that all three exist.
            return Implementation(context, arguments.Arg0, arguments.Arg1, arguments.Arg2);
        }
        public Variant Implementation(IRuntimeFunctionContext context, Variant cash_flow, Variant finance_rate, Variant reinvest_rate)
        {
            return RuntimeValueProxy.HandleNotImplemented("MIRR not implemented");
        }
    }
}
