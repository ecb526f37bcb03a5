namespace Sollavo.Core.Storage.Zip
{
    /// <summary>
    /// Writes made between BeginUpdate and CommitUpdate are committed together.
    /// </summary>
    public interface ISupportsBatchUpdates
    {
        void BeginUpdate();
        void CommitUpdate();
    }
}
