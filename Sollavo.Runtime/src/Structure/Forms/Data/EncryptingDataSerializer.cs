using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Security;

namespace Sollavo.Runtime.Structure.Forms.Data
{
    /// <summary>
    /// A data serializer whose bytes are compressed (when CompressionLevel is above 0) and then
    /// encrypted with the key provider's key (when IsEncrypted); reading undoes both in reverse
    /// order. Subclasses turn their object into bytes and back.
    /// </summary>
    public abstract class EncryptingDataSerializer : IDataSerializer
    {
        public ICipherKeyProvider KeyProvider { get; set; }

        public bool IsEncrypted { get; set; }

        /// <summary>
        /// Deflate level 1 to 9; 0 leaves the bytes uncompressed.
        /// </summary>
        public int CompressionLevel { get; set; }

        protected abstract byte[] SerializeInternal(object obj);

        protected abstract object DeserializeInternal(byte[] bytes, string id = null);

        public byte[] Serialize(object obj)
        {
            var bytes = SerializeInternal(obj);
            if (CompressionLevel > 0)
            {
                using (var output = new MemoryStream())
                {
                    using (var deflater = new DeflaterOutputStream(output, new Deflater(CompressionLevel)))
                    {
                        deflater.IsStreamOwner = false;
                        deflater.Write(bytes, 0, bytes.Length);
                    }
                    bytes = output.ToArray();
                }
            }
            if (IsEncrypted)
            {
                bytes = new CipherOperation(KeyProvider, true).Execute(bytes);
            }
            return bytes;
        }

        public object Deserialize(byte[] bytes, Type type, string id = null)
        {
            if (IsEncrypted)
            {
                bytes = new CipherOperation(KeyProvider, false).Execute(bytes);
            }
            if (CompressionLevel > 0)
            {
                using (var inflater = new InflaterInputStream(new MemoryStream(bytes)))
                using (var output = new MemoryStream())
                {
                    inflater.CopyTo(output);
                    bytes = output.ToArray();
                }
            }
            return DeserializeInternal(bytes, id);
        }
    }
}
