/*
 * Extracts an ICellDataArray from a Variant by returning the visited array as is; the other
 * runtime overloads it inherits return null.
 */
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeValueConverterCellDataArray : RuntimeValueConverterNullable<ICellDataArray>
    {

        public override ICellDataArray Visit(IRuntimeVariantTypeServices context, ICellDataArray value)
        {
            return value;
        }
    }
}
