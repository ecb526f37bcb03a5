/*
 * Saves items and loads or deletes them by key; Delete returns a bool.
 */
namespace Sollavo.Core.Serialization
{
    public interface IStore<TItem, in TKey>
    {
        void Save(TItem item);
        bool Delete(TKey key);
        TItem Load(TKey key);
    }
}
