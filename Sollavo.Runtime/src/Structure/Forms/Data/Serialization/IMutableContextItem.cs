namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
    /// <summary>
    /// A context whose items are found by key, where an item stored under an alternate key
    /// replaces the keyed one.
    /// </summary>
    public interface IMutableContextItem<in TKey, in TAlternateKey, TItem>
    {
        TItem GetItem(TKey key, TAlternateKey alternateKey);

        void SetItem(TAlternateKey alternateKey, TItem item);
    }
}
