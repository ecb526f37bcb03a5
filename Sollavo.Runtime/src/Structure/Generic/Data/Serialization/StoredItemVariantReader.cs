/*
 * Reads back one stored item in the layout StoredItemVariantWriter produces: a format number, the
 * item's data-contract bytes wrapped in a variant, then its metadata. Read takes those three parts
 * in that order from the shared variant reader, so the writer and reader must change together.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Serialization;
using System.IO;

namespace Sollavo.Runtime.Structure.Generic.Data.Serialization
{
    public class StoredItemVariantReader<T> where T : IMetadataItemProvider
    {
        private readonly IVariantReader _reader;

        private readonly IIdentifiableItemReader<MetadataKey, IMetadataValue> _metadataStreamReader;

        /// <summary>
        /// Holds the format number from the most recent Read; each call overwrites it.
        /// </summary>
        private int _storedItemFmt;

        private readonly DataContractFormatter<T> _formatter = new DataContractFormatter<T>();

        public StoredItemVariantReader(IVariantReader reader)
        {
            _reader = reader;
            _metadataStreamReader = new MetadataVariantReader(_reader);
        }

        public IIdentifiableItemReader<MetadataKey, IMetadataValue> MetadataStreamReader => _metadataStreamReader;

        public IVariantReader Reader => _reader;

        public T Read()
        {
            _storedItemFmt = Reader.ReadInt();
            // Only the writer's latest format is accepted, so an item written with any other
            // number stops here before its payload is read.
            if (_storedItemFmt != StoredItemVariantWriter<T>.LatestStoredItemFmt)
                throw new FileFormatException("Corrupt or obsolete StoredItemFormat (need to delete/resave items?)");
            T storedItem;
            using (var stream = new MemoryStream(_reader.ReadVariant().ActualValue<byte[]>()))
            {
                storedItem = _formatter.Read(stream);
            }
            _metadataStreamReader.Read(storedItem.MetadataValues);
            return storedItem;
        }
    }
}
