/*
 * Pairs an item with its position and a created flag; covariant in the item type.
 */
namespace Sollavo.Core.Matrix
{
    public interface IItemWithMatrixPos<out TItem>
    {
        TItem Item { get; }
        MatrixPos Position { get; }
        bool Created { get; }
    }
}
