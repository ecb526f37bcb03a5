/*
 * Saves an item provider of metadata entries against a given container.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Storage
{
    public interface IDescriptorWriter
    {
        void SaveMetadata(IContainer container, IItemProvider<MetadataKey, IMetadataValue> metadata);
    }
}
