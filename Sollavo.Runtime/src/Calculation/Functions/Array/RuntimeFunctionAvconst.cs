/*
 * Builds one array value from between 1 and 30 arguments, with one item per argument. Call checks
 * the argument count first. It then either records an error event on the context or hands off to
 * Implementation, which pops and resolves each argument in turn and wraps the resulting items in a
 * calculated array value.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Functions.Array;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    using System;

    /// <summary>
    /// Builds an array from 1 to 30 single values, one item per argument.
    /// </summary>
    [FunctionMetadata(423)]
    public class RuntimeFunctionAvconst : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Counts outside 1..30, such as 0 or 31, skip Implementation and take the error path
            // below.
            if (arguments.NumArguments >= 1 && arguments.NumArguments <= 30)
            {
                return this.Implementation(context, arguments);
            }

            context.RecordErrorEvent("wrong number of arguments to function AVCONST");
            // The failure is reported twice: it is logged on the context and it is returned as an
            // invalid-value result.
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var n = arguments.NumArguments;
            var values = new Variant[n];
            // Pops exactly NumArguments arguments, so values[i] holds the i-th argument in call
            // order.
            for (var i = 0; i < n; i++)
            {
                var proxy = arguments.PopArg();
                // Each argument is resolved before it is stored, so the array holds the resolved
                // values rather than the popped arguments.
                var value = ResolveValueVisitor.Resolve(context, proxy, false);
                values[i] = value;
            }

            var result = new CalcValueArray(values, true);
            return RuntimeValueProxy.Proxy.CreateValue(result);
        }
    }
}
