/*
 * Reports row and column counts, shared by the matrix and table interfaces.
 */
namespace Sollavo.Core.Matrix
{
    public interface IHasRowsAndColumns
    {
        int NumRows { get; }

        int NumCols { get; }
    }
}
