/*
 * Fires a macro call on a resolved sheet range, with an optional recalc flag. Call checks that one
 * or two arguments were given, then Implementation pops them in order: the range reference first,
 * then the optional boolean. Outside macro evaluation nothing is fired and an IgnoredMacro
 * app-defined value wrapping Empty is returned.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(486)] 
    public class RuntimeFunctionMfire : IRuntimeFunction
    {
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            // A count outside 1..2 is logged through RecordErrorEvent and returns an invalid-value
            // error without reading the arguments.
            if (arguments.NumArguments < 1 || arguments.NumArguments > 2)
            {
                context.RecordErrorEvent("wrong number of arguments to function MFIRE");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }
            return Implementation(context, arguments);
        }

        public Variant Implementation(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            if (context.InMacroEvaluation)
            {
                ISheet sheet;
                // ResolveRangeVisitor fills sheet alongside the range; an invalid range returns
                // here, before any macro is fired.
                MatrixRange refArg = ResolveRangeVisitor.Resolve(context, arguments.PopArg(), out sheet);
                if (refArg.Invalid)
                    return RuntimeValueProxy.RuntimeErrorInvalidValue;
                // Defaults to true when the second argument is absent; a second argument that does
                // not resolve to a boolean returns an invalid-value error.
                bool recalc = true;
                if (arguments.HasArgsRemaining)
                {
                    bool? recalcIn = ValueResolver.ResolveBool(context, arguments.PopArg());
                    if(!recalcIn.HasValue)
                        return RuntimeValueProxy.RuntimeErrorInvalidValue;
                    recalc = recalcIn.Value;
                }
                // The macro is fired first, then the canonical sheet id, range and flag are
                // logged; success returns TRUE.
                context.FireMacro(new SheetMacroCallContext(sheet, refArg, recalc));
                context.RecordMacroEvent("MFIRE: {0}!{1} after recalc: {2}", sheet.UniformId.ToCanonicalString(), refArg, recalc);
                return Variant.True;
            }
            return RuntimeValueProxy.Proxy.CreateValue(AppDefinedValue.Create(RuntimeAppDefinedValue.IgnoredMacro, RuntimeValueProxy.Empty));
        }
    }
}
