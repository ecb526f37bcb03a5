/*
 * Combines a readable matrix, its range and its row and column counts with setting one item.
 */
namespace Sollavo.Core.Matrix
{
    public interface IMatrixWithSetItem<TItem> : IMatrix<TItem>, IHasRange, IHasRowsAndColumns
    {
        void SetItem(MatrixPos position, TItem item);
    }
}
