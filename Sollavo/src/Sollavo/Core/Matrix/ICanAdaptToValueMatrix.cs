/*
 * Gets, creates, sets and clears reference-type items by matrix position within a MatrixRange;
 * GetOrCreateItem reports through created whether it made a new item.
 */
namespace Sollavo.Core.Matrix
{
    public interface ICanAdaptToValueMatrix<TItem> where TItem : class
    {
        MatrixRange MatrixRange { get; }
        TItem GetItem(MatrixPos position);
        TItem GetOrCreateItem(MatrixPos position, out bool created);
        void SetItem(MatrixPos position, TItem item);
        void ClearItem(MatrixPos position);
        void ClearAllItems();
    }
}
