/*
 * Converts a runtime Variant to int by visitor dispatch through the context's Accept. Strings are
 * parsed by the shared Excel-style string parser, and array references are converted through the
 * value they directly reference. Errors, value arrays, cell data arrays and lambdas answer null,
 * which ConvertValue turns into gotError set and zero.
 */
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    /// <summary>
    /// int? and no values.
    /// </summary>
    public partial class RuntimeValueConverterInt32 : ValueConverterInt32<IRuntimeVariantTypeServices>, IRuntimeValueVisitor<IRuntimeVariantTypeServices, int?>
    {
        public override int? Visit(IRuntimeVariantTypeServices context, string value)
        {
            // A null result from ExcelStringConversion.TryParseToInt32 reaches ConvertValue, which
            // then sets gotError and returns 0.
            return ExcelStringConversion.TryParseToInt32(value);
        }

        public override int ConvertValue(IRuntimeVariantTypeServices context, Variant value, ref bool gotError)
        {
            var res = context.Accept(context, value, this);
            if (res != null)
                return res.Value;
            gotError = true;
            return default(int);
        }

        public int? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return null;
        }

        public int? Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return null;
        }

        public int? Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return null;
        }

        public int? Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            // The target value goes through this same converter, so a referenced string is parsed
            // just as a direct one would be.
            return context.Accept(context, value.GetDirectlyReferencedValue(), this);
        }

        public int? Visit(IRuntimeVariantTypeServices context, RuntimeLambda value)
        {
            return null;
        }
    }
}
