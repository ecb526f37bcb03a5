/*
 * Loads a container's metadata as an item provider keyed by MetadataKey.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Identity;
using Sollavo.Core.Layout;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Storage
{
    public interface IDescriptorReader
    {
        IItemProvider<MetadataKey, IMetadataValue> LoadMetadata(IContainer containerContext);
    }
}
