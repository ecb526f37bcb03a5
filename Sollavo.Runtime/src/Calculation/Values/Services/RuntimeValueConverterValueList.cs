/*
 * Converts a runtime Variant to a sequence of Variants by dispatch through the context's Accept.
 * Errors and lambdas answer null, which ConvertValue reports by setting gotError and returning
 * null. An array reference is converted by revisiting the value it directly references.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values.Services;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public partial class RuntimeValueConverterValueList : ValueConverterValueList<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, IEnumerable<Variant>>
    {

        public override IEnumerable<Variant> ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res;
            gotError = true;
            return null;
        }

        public IEnumerable<Variant> Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public IEnumerable<Variant> Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // The same converter is reused, so the reference yields exactly what its referenced
            // value yields.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public IEnumerable<Variant> Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
