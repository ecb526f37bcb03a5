using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// The forms manifest: the stored metadata (descriptors) of every form master a product year
    /// offers, whether or not the master itself is installed.
    /// </summary>
    public interface IFormMasterMetadataRepository : IStoredItemRepository<BasicStoredItem>
    {
    }
}
