/*
 * Converts a runtime Variant to an AppDefinedValue by visitor dispatch through the context's
 * Accept, adding the runtime kinds to the base converter's handling. Errors, value arrays, cell
 * data arrays and lambdas answer null, which ConvertValue reports by setting gotError and
 * returning default. An array reference is resolved to the value it directly references, and that
 * value is converted again.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values.Services;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public partial class RuntimeValueConverterAppDefinedValue : ValueConverterAppDefinedValue<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices,AppDefinedValue?>
    {

        public override AppDefinedValue ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res.Value;
            gotError = true;
            return default(AppDefinedValue);
        }

        public AppDefinedValue? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public AppDefinedValue? Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return null;
        }

        public AppDefinedValue? Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return null;
        }

        public AppDefinedValue? Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // The referenced value goes back through Accept with this same converter, so chained
            // references are followed one after another.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public AppDefinedValue? Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
