/*
 * Stores one attachment as files in its own folder, with the payload in a fixed data file and the
 * metadata in "container.meta". Metadata is read once in the constructor and held in memory, and
 * changes reach disk only through SaveMetadata. When IsEncrypted is set, every read and write of
 * either file goes through CipherOperation with the key provider, so the flag must match how the
 * folder's files were written.
 */
using System.IO;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using Sollavo.Core.Values;
using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class FileBasedAttachment : IAttachment
    {
        private const string AttachmentDataFileName = "AttachmentData.AttachmentData";
        private const string AttachmentMetadataFileName = "container.meta";

        private readonly string _root;
        private readonly string _metadataFile;
        private readonly ICipherKeyProvider _keyProvider;

        public FileBasedAttachment(Variant id, string root, bool isEncrypted, ICipherKeyProvider keyProvider)
        {
            Id = id;
            _root = root;
            _metadataFile = Path.Combine(_root, AttachmentMetadataFileName);
            IsEncrypted = isEncrypted;
            // Without a key provider, the application key provider is used.
            _keyProvider = keyProvider ?? new ApplicationKeyProvider();

            if (File.Exists(_metadataFile) == false)
            {
                // A folder with no metadata file starts with empty metadata.
                Metadata = new ItemProviderMetadata();
            }
            else
            {
                var bytes = ReadBytes(_metadataFile);
                Metadata = MetadataFileSupport.ReadMetadataFromBuffer(bytes);
            }
        }

        public bool IsEncrypted { get; private set; }

        public byte[] ReadData()
        {
            var file = Path.Combine(_root, AttachmentDataFileName);
            // Returns null, not an empty array, when the data file does not exist.
            return ReadBytes(file);
        }

        public void WriteData(byte[] data)
        {
            var file = Path.Combine(_root, AttachmentDataFileName);
            WriteBytes(data, file);
        }

        public void SaveMetadata()
        {
            var bytes = MetadataFileSupport.WriteMetadataToBuffer(Metadata);
            WriteBytes(bytes, _metadataFile);
        }


        #region Implementation of IIdentifiable

        public Variant Id { get; private set; }
        #endregion

        #region Implementation of IHasMetadata

        public IMetadata Metadata { get; private set; }
        #endregion


        private void WriteBytes(byte[] bytes, string file)
        {
            if (IsEncrypted)
            {
                // Writes pass true to CipherOperation and reads pass false, so the bytes on disk
                // are the transformed ones.
                bytes = new CipherOperation(_keyProvider, true).Execute(bytes);
            }
            File.WriteAllBytes(file, bytes);
        }

        private byte[] ReadBytes(string file)
        {
            if (File.Exists(file) == false)
            {
                return null;
            }
            var bytes = File.ReadAllBytes(file);
            if (IsEncrypted)
            {
                bytes = new CipherOperation(_keyProvider, false).Execute(bytes);
            }
            return bytes;
        }

    }
}
