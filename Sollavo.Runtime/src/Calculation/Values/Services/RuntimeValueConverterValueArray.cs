/*
 * Extracts an IValueArray from a Variant: a value array comes back unchanged and a cell data array
 * yields its ValueArray property, while the base's other runtime overloads return null.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeValueConverterValueArray : RuntimeValueConverterNullable<IValueArray>
    {

        public override IValueArray Visit(IRuntimeVariantTypeServices context, IValueArray value)
        {
            return value;
        }

        public override IValueArray Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return value.ValueArray;
        }
    }
}
