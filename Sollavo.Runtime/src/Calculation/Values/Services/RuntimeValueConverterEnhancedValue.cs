/*
 * Converts a runtime Variant to EnhancedValue by visitor dispatch through the context's Accept,
 * extending the base converter with the runtime-only kinds. Errors, value arrays, cell data arrays
 * and lambdas answer null, which ConvertValue turns into gotError set and default(EnhancedValue).
 * An array reference is converted by revisiting the value it directly references.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public partial class RuntimeValueConverterEnhancedValue : ValueConverterEnhancedValue<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, EnhancedValue?>
    {

        public override EnhancedValue ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res.Value;
            gotError = true;
            return default(EnhancedValue);
        }

        public EnhancedValue? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public EnhancedValue? Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return null;
        }

        public EnhancedValue? Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return null;
        }

        public EnhancedValue? Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // Reusing this converter makes a reference convert exactly as its target would,
            // including failing when the target fails.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public EnhancedValue? Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
