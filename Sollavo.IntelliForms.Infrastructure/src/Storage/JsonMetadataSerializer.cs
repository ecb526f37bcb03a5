using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Infrastructure.Storage
{
    /// <summary>
    /// Writes metadata as one JSON object, a property per persistent key (named by the key, the
    /// value in the key's data type), and reads it back through the registered keys. Names that
    /// no registered key has are skipped on reading; a value that does not fit its key's type
    /// throws. The stream is left open both ways.
    /// </summary>
    public class JsonMetadataSerializer : IMetadataSerializer
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        private readonly JsonSerializer _serializer = JsonSerializer.CreateDefault();

        public void Serialize(Stream stream, IEnumerable<KeyValuePair<MetadataKey, object>> metadata)
        {
            var json = new JObject();
            foreach (var pair in metadata.Where(p => p.Key.IsPersistent))
            {
                json[pair.Key.Name] = pair.Value == null ? JValue.CreateNull() : JToken.FromObject(pair.Value, _serializer);
            }

            using (var writer = new StreamWriter(stream, Utf8, 1024, true))
            using (var jsonWriter = new JsonTextWriter(writer))
            {
                json.WriteTo(jsonWriter);
            }
        }

        public IEnumerable<KeyValuePair<MetadataKey, object>> Deserialize(Stream stream)
        {
            JObject json;
            using (var reader = new StreamReader(stream, Utf8, true, 1024, true))
            using (var jsonReader = new JsonTextReader(reader))
            {
                json = JObject.Load(jsonReader);
            }

            var result = new List<KeyValuePair<MetadataKey, object>>();
            foreach (var property in json.Properties())
            {
                var key = MetadataKeyRegistry.FindRegisteredKey(property.Name);
                if (key == null)
                {
                    continue;
                }

                result.Add(new KeyValuePair<MetadataKey, object>(key, property.Value.ToObject(key.DataType, _serializer)));
            }

            return result;
        }

        public void Deserialize(Stream stream, IMetadata metadata)
        {
            foreach (var pair in Deserialize(stream))
            {
                metadata[pair.Key] = pair.Value;
            }
        }
    }
}
