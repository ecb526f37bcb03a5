/*
 * Writes metadata key/value pairs to a stream and reads them back, either as a returned sequence
 * or into an existing metadata object.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Infrastructure.Storage
{
    public interface IMetadataSerializer
    {
        void Serialize(Stream stream, IEnumerable<KeyValuePair<MetadataKey, object>> metadata);
        IEnumerable<KeyValuePair<MetadataKey, object>> Deserialize(Stream stream);
        void Deserialize(Stream stream, IMetadata metadata);
    }
}
