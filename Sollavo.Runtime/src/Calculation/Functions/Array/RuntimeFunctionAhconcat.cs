/*
 * Combines one to thirty array arguments into a single array value. The arguments are resolved
 * together, with their columns, and the result is joined through `AsSingleArray`. An argument
 * count outside that range, or arguments that fail to resolve, give an invalid-value error.
 */
using System;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(379)]
    public class RuntimeFunctionAhconcat
        : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (arguments.NumArguments < 1 || arguments.NumArguments > 30)
            {
                context.RecordErrorEvent("wrong number of arguments to function AHCONCAT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // All arguments are resolved in one call; a null result means at least one argument
            // could not be used and the whole call fails.
            var resolved = ResolveArraysWithColumnsVisitor.Resolve(context, arguments, true);
            if (resolved is null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // The resolved set is merged into one array before it is wrapped as a value.
            var single = resolved.AsSingleArray();

            return RuntimeValueProxy.Proxy.CreateValue(single);
        }
    }
}
