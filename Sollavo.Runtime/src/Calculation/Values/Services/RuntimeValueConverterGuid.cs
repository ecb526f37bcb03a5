/*
 * Converts a runtime Variant to Guid by visitor dispatch through the context's Accept, extending
 * the base Guid converter with the runtime-only kinds. Errors, value arrays, cell data arrays and
 * lambdas answer null, which ConvertValue turns into gotError set and default(Guid). An array
 * reference is converted by revisiting the value it directly references.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public partial class RuntimeValueConverterGuid : ValueConverterGuid<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, Guid?>
    {

        public override Guid ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res.Value;
            gotError = true;
            return default(Guid);
        }

        public Guid? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public Guid? Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return null;
        }

        public Guid? Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return null;
        }

        public Guid? Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // Accept is entered again with this same converter, so chained array references unwind
            // until a kind converts or fails.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public Guid? Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
