using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(148)]
    public class RuntimeFunctionIndirect : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // Only one or two arguments are accepted; anything else is recorded as an error event
            // and yields an invalid value.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function INDIRECT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var a1 = false;
            // Arguments are popped in order, so the reference text comes first and the optional
            // style flag second.
            var t0 = ValueResolver.ResolveText(context, arguments.PopArg());

            if (arguments.HasArgsRemaining)
            {
                var t1 = ValueResolver.ResolveBool(context, arguments.PopArg());
                if (t1 == null) return RuntimeValueProxy.RuntimeErrorInvalidReference;
                // The second argument is inverted before parsing, so true passes false to
                // ParseReference.
                a1 = !t1.Value;
            }

            // A null text is checked only after the flag is read, so a bad flag argument is
            // reported first.
            if (t0 == null) return RuntimeValueProxy.RuntimeErrorInvalidReference;

            var vsr2 = context.ParseReference(t0, a1);
            if (vsr2 == null) return RuntimeValueProxy.RuntimeErrorInvalidReference;

            // The parsed reference is registered with the context before the indirect check, even
            // if that check then fails.
            context.AddIndirectReference(vsr2);
            if (vsr2.ReferenceType == ReferenceType.Indirect)
            {
                var idr = vsr2 as ICalculationElement;
                // An indirect reference with no updatable element gives an invalid reference.
                if (idr == null || idr.UpdatableElement == null)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;
                }
            }

            return RuntimeValueProxy.Proxy.CreateValue(vsr2);
        }
    }
}
