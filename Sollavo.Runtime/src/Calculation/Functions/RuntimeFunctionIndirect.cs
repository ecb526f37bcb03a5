/*
 * Turns reference text into a live reference at calculation time. Call accepts one or two
 * arguments, and Implementation reads the text and an optional A1-style flag, parses the text
 * through the context, registers the result as an indirect reference and returns it as a value.
 */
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
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function INDIRECT");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            var useR1C1Style = false;
            var referenceText = ValueResolver.ResolveText(context, arguments.PopArg());

            if (arguments.HasArgsRemaining)
            {
                var isA1Style = ValueResolver.ResolveBool(context, arguments.PopArg());
                if (isA1Style == null) return RuntimeValueProxy.RuntimeErrorInvalidReference;
                // A true flag, or an omitted one, parses in A1 style; false switches to R1C1.
                useR1C1Style = !isA1Style.Value;
            }

            if (referenceText == null) return RuntimeValueProxy.RuntimeErrorInvalidReference;

            var reference = context.ParseReference(referenceText, useR1C1Style);
            if (reference == null) return RuntimeValueProxy.RuntimeErrorInvalidReference;

            // Registration happens before the Indirect check, so the reference stays recorded even
            // when that check returns an error.
            context.AddIndirectReference(reference);
            // A reference of Indirect type is returned only if it is a calculation element with an
            // updatable element; otherwise the invalid-reference error is returned.
            if (reference.ReferenceType == ReferenceType.Indirect)
            {
                var indirectElement = reference as ICalculationElement;
                if (indirectElement == null || indirectElement.UpdatableElement == null)
                {
                    return RuntimeValueProxy.RuntimeErrorInvalidReference;
                }
            }

            return RuntimeValueProxy.Proxy.CreateValue(reference);
        }
    }
}
