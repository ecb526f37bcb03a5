namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Resolves an index stored in a record to the item it stands for (a border, a format, an id).
    /// </summary>
    public interface IRecordItemCache<in TKey, out TItem>
    {
        TItem GetItem(TKey key);
    }
}
