/*
 * Combines two array arguments with equal row counts into one GuidedArrayView. Call passes
 * straight to Implementation. Implementation resolves the first argument and pops it, then
 * resolves the next one. A missing argument, an argument that is not an array, or a row-count
 * mismatch gives the invalid-value error. Arguments after the second are never read.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Functions.Array
{
    [FunctionMetadata(1102)]
    public class RuntimeFunctionAguid : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            return Implementation(context, arguments);
        }

        Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (!arguments.HasArgsRemaining)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            var a = ResolveArrayVisitor.Resolve(context, arguments.Arg0);
            if (a == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // Popping moves Arg0 on to the second argument; without it, b would resolve from the
            // same argument as a.
            arguments.PopArg();
            if (!arguments.HasArgsRemaining)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            var b = ResolveArrayVisitor.Resolve(context, arguments.Arg0);
            if (b == null)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            // Only the row counts are compared, so a 3x2 and a 3x5 array pass, while a 3x2 and a
            // 4x2 array fail.
            if (b.NumRows != a.NumRows)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            var viewArray = new GuidedArrayView(a, b);
            return RuntimeValueProxy.Proxy.CreateValue(viewArray);
        }
    }
}
