/*
 * Extracts an IReference from a Variant by returning the visited reference itself; the other
 * runtime overloads in the base return null.
 */
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public class RuntimeValueConverterReference : RuntimeValueConverterNullable<IReference>
    {

        public override IReference Visit(IRuntimeVariantTypeServices context, IReference value)
        {
            return value;
        }
    }
}
