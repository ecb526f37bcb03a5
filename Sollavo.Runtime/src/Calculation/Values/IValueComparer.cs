/*
 * Internal comparer returning an int ordering between two possibly different value types.
 */
namespace Sollavo.Runtime.Calculation.Values
{
    internal interface IValueComparer<TLeftValue, TRightValue>
    {
        int CompareValues( TLeftValue left, TRightValue right );
    }
}
