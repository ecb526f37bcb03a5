/*
 * Extracts an IValueArrayRef from a Variant: only this override returns the visited reference,
 * unchanged, while the base's other runtime overloads give null and an error.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeValueConverterArrayRef : RuntimeValueConverterNullable<IValueArrayRef>
    {

        public override IValueArrayRef Visit(IRuntimeVariantTypeServices context, IValueArrayRef value)
        {
            return value;
        }
    }
}
