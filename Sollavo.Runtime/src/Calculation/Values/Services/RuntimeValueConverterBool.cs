/*
 * Converts a runtime Variant to bool by visitor dispatch through the context's Accept, extending
 * the base bool converter with the runtime-only kinds. Errors, value arrays, cell data arrays and
 * lambdas answer null, which ConvertValue turns into gotError set and false. An array reference is
 * converted by revisiting the value it directly references.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public partial class RuntimeValueConverterBool : ValueConverterBool<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, bool?>
    {
        public override bool ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res.Value;
            gotError = true;
            return false;
        }

        public bool? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public bool? Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return null;
        }

        public bool? Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return null;
        }

        public bool? Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // Accept is entered again with this same converter, so chained array references unwind
            // until a kind converts or yields null.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public bool? Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
