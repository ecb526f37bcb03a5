/*
 * Extracts a CalcValueError from a Variant by returning the visited error unchanged; the base's
 * other runtime overloads yield null.
 */
namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeValueConverterCalcValueError : RuntimeValueConverter<CalcValueError>
    {
        public override CalcValueError? Visit(IRuntimeVariantTypeServices context, CalcValueError value)
        {
            return value;
        }
    }
}
