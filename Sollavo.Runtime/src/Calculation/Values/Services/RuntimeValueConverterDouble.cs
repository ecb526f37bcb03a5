/*
 * Converts a runtime Variant to double by visitor dispatch through the context's Accept. Strings
 * are parsed by the shared Excel-style string parser, and array references are converted through
 * the value they directly reference. Errors, value arrays, cell data arrays and lambdas answer
 * null, which ConvertValue turns into gotError set and zero.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Core.Values.Services;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    /// <summary>
    /// double? and no values.
    /// </summary>
    public partial class RuntimeValueConverterDouble : ValueConverterDouble<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, double?>
    {

        public override double ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res.Value;
            gotError = true;
            return default(double);
        }

        public override double? Visit(IRuntimeVariantTypeServices context, string value)
        {
            // A null result from ExcelStringConversion.TryParseToDouble reaches ConvertValue,
            // which then sets gotError and returns 0.0.
            return ExcelStringConversion.TryParseToDouble(value);
        }

        public double? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public double? Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return null;
        }

        public double? Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return null;
        }

        public double? Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // The same converter handles the target value, so a referenced string is parsed just
            // as a direct one would be.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public double? Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
