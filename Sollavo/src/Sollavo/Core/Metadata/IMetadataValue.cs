/*
 * A metadata entry whose Key sits beside the identity and value it inherits.
 */
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public interface IMetadataValue : IIdentifiableValue<MetadataKey, Variant>
    {
        MetadataKey Key { get; }
    }
}
