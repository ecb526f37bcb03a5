/*
 * Gives the RowAssociation for each of NumRows rows.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface IRowAssociations
    {
        int NumRows { get; }

        RowAssociation AssociatedRow( int rowNum );
    }
}
