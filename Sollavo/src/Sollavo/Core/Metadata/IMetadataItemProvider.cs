/*
 * Exposes metadata entries through an item provider keyed by MetadataKey.
 */
using Sollavo.Core.Collections;

namespace Sollavo.Core.Metadata
{
    public interface IMetadataItemProvider
    {
        IItemProvider<MetadataKey, IMetadataValue> MetadataValues
        {
            get;
        }
    }
}
