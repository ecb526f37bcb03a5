/*
 * Produces a TDest duplicate from a TSource value.
 */
namespace Sollavo.Runtime.Calculation.Values
{
    public interface IValueDuplicator<in TSource, out TDest>
    {
        TDest DuplicateValue( TSource source );
    }
}
