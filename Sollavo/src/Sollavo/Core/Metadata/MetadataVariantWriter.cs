/*
 * Writes each entry as its key name followed by its variant value, framed by the writer's debug
 * start and end markers. MetadataVariantReader expects exactly this order.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public class MetadataVariantWriter :
        ItemProviderVariantWriterBase<MetadataKey, IMetadataValue>
    {
        public MetadataVariantWriter(IVariantWriter writer) : base(writer)
        {
        }

        public override void WriteKey(MetadataKey key)
        {
            // The debug start marker is written before the key, and the matching end marker after
            // the value in WriteItem.
            Writer.WriteDbgStart("Metadata: ");
            Writer.Write(key.Name);
        }

        public override void WriteItem(IMetadataValue item)
        {
            Writer.WriteVariant(item.Value);
            Writer.WriteDbgEnd();
        }
    }
}
