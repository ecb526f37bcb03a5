/*
 * Writes one stored item through a single variant writer: first a format number, then the item
 * serialized with a data contract into a byte-array variant, then its metadata. The metadata
 * writer wraps the same writer, so the metadata follows the payload in the same stream. This is
 * the order StoredItemVariantReader expects.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.Extensions;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Serialization;
using Sollavo.Core.Values;
using System.IO;

namespace Sollavo.Runtime.Structure.Generic.Data.Serialization
{
    public class StoredItemVariantWriter<T> where T : IMetadataItemProvider
    {
        /// <summary>
        ///     Format Id for StoredItem Data + Metadata format written using Serializable.
        /// </summary>
        private const int StoredItemFmt1 = 1;

        /// <summary>
        ///     Current Format Id for StoredItem Data + Metadata format written using Serializable.
        /// </summary>
        public const int LatestStoredItemFmt = StoredItemFmt1;

        private readonly IVariantWriter _writer;

        private readonly IIdentifiableItemWriter<MetadataKey, IMetadataValue> _metadataWriter;

        private readonly DataContractFormatter<T> _formatter = new DataContractFormatter<T>();

        public StoredItemVariantWriter(IVariantWriter writer)
        {
            _writer = writer;
            _metadataWriter = new MetadataVariantWriter(_writer);
        }

        private IVariantWriter Writer => _writer;

        public void Write(T storedItem)
        {
            // Written first; the reader rejects any value other than LatestStoredItemFmt, which
            // currently equals this constant.
            _writer.Write(StoredItemFmt1);

            using (var stream = new MemoryStream())
            {
                _formatter.Write(stream, storedItem);

                stream.Seek(0, SeekOrigin.Begin);

                _writer.WriteVariant(Variant.Create(stream.GetBytes()));
            }

            _metadataWriter.Write(storedItem.MetadataValues);
        }
    }
}
