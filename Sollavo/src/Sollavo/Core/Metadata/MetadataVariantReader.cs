/*
 * Reads each serialized entry as a name string followed by a variant, matching the order
 * MetadataVariantWriter writes. Names are resolved with LookupOrAddMetadataKey<string>, so reading
 * a file registers any name not yet known.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public class MetadataVariantReader :
        ItemProviderVariantReaderBase<MetadataKey, IMetadataValue>
    {
        public MetadataVariantReader(IVariantReader reader) : base(reader)
        {
        }

        public override MetadataKey ReadKey()
        {
            var name = Reader.ReadString();
            // Reading data registers new names as a side effect, which changes later name-based
            // lookups through Parse.
            return MetadataKeyRegistry.LookupOrAddMetadataKey<string>(name);
        }

        public override void ReadItem(IMetadataValue item)
        {
            var value = Reader.ReadVariant();

            item.Value = value;
        }
    }
}
