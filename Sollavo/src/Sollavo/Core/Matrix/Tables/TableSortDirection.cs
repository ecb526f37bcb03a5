/*
 * Sort direction for table sorters, with Ascending as 0, so default(TableSortDirection) is
 * Ascending.
 */
namespace Sollavo.Core.Matrix.Tables
{
    // ----------------------------------------------------------------------------------------
    // Supporting Atoms
    // ----------------------------------------------------------------------------------------
    public enum TableSortDirection
    {
        Ascending = 0,
        Descending = 1
    }
}
