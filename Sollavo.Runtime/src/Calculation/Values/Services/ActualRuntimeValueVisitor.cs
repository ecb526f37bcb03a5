/*
 * Turns a Variant into the plain object it holds. It extends the base actual-value visitor with
 * the runtime-only kinds: errors, references, value arrays, cell data arrays, array references and
 * lambdas, each of which is returned as the same object it was visited with. ConvertValue
 * dispatches through the context's Accept method and reports failure when the visit yields null.
 */
using Sollavo.Core;
using Sollavo.Core.Extensions;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class ActualRuntimeValueVisitor: ActualValueVisitor<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, object>
    {
        public override object ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var result = context.Accept(context, value, this);
            // gotError is only ever set to true here, never reset, so a caller can pass one flag
            // through several conversions and check it once at the end.
            if (result == null)
                gotError = true;
            return result;
        }

        public object Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return value;
        }

        public object Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return value;
        }

        public object Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return value;
        }

        public object Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return value;
        }

        public object Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            return value;
        }

        public object Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return value;
        }
    }
}
