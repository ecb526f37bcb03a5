/*
 * Reads and writes one attachment stored in a zip archive as a directory entry holding a data file
 * and a metadata file, optionally encrypted through a cipher key provider. Metadata is read and
 * decrypted once in the constructor, while content is read on demand. Every write encrypts when
 * needed and adds its entry in its own update of the shared ZipFile.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using Sollavo.Core.Storage;
using Sollavo.Core.Storage.Zip.DataSource;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
    public class ZipBasedAttachment : IAttachment
    {
        /// <summary>
        /// File names inside the attachment's directory entry, joined to the directory name with
        /// Path.Combine.
        /// </summary>
        private const string AttachmentDataFileName = "AttachmentData.AttachmentData";
        private const string AttachmentMetadataFileName = "container.meta";

        public ZipBasedAttachment(Variant id, bool isEncrypted, ICipherKeyProvider keyProvider, ZipEntry zipEntry, ZipFile zipFile)
        {
            _keyProvider = keyProvider;
            _zipEntry = zipEntry;
            _zipFile = zipFile;

            Id = id;
            // IsEncrypted is assigned before metadata is read in the constructor, so GetMetadata
            // sees the encryption flag.
            IsEncrypted = isEncrypted;
            Metadata = GetMetadata();
        }

        public byte[] ReadData()
        {
            var dataEntry = _zipFile.GetEntry(Path.Combine(_zipEntry.Name, AttachmentDataFileName));
            if(dataEntry == null)
            {
                // A missing data file reads as an empty array rather than null.
                return new byte[0];
            }
            var bytes = new byte[dataEntry.Size];
            var stream = _zipFile.GetInputStream(dataEntry);
            // A single Read call is relied on to fill the buffer; reads are decrypted here
            // when IsEncrypted is set.
            stream.Read(bytes, 0, bytes.Length);
            if(IsEncrypted)
            {
                bytes = new CipherOperation(_keyProvider, false).Execute(bytes);
            }
            return bytes;
        }

        public void WriteData(byte[] data)
        {
            // The directory entry is added before the data file, each in a separate update of the
            // archive.
            WriteDirectory();
            WriteToZip(data, Path.Combine(_zipEntry.Name, AttachmentDataFileName));
        }

        public void SaveMetadata()
        {
            // Serialized metadata goes through WriteToZip, so it is encrypted the same way as the
            // content.
            var bytes = MetadataFileSupport.WriteMetadataToBuffer(Metadata);
            WriteToZip(bytes, Path.Combine(_zipEntry.Name, AttachmentMetadataFileName));
        }

        public void WriteToZip(byte[] bytes, string entryName)
        {
            if(IsEncrypted)
            {
                var opn = new CipherOperation(_keyProvider, true);
                bytes = opn.Execute(bytes);
            }
            using(var ms = new MemoryStream(bytes))
            {
                // The update is committed inside the using block, while the memory stream given to
                // StreamDataSource is still open.
                _zipFile.BeginUpdate();
                _zipFile.Add(new StreamDataSource(ms), entryName);
                _zipFile.CommitUpdate();
            }
        }

        private void WriteDirectory()
        {
            _zipFile.BeginUpdate();
            _zipFile.AddDirectory(_zipEntry.Name);
            _zipFile.CommitUpdate();
        }

        public Variant Id
        {
            get;
            private set;
        }

        public IMetadata Metadata
        {
            get;
            private set;
        }

        public bool IsEncrypted
        {
            get;
            private set;
        }

        private IMetadata GetMetadata()
        {
            var entry = _zipFile.GetEntry(Path.Combine(_zipEntry.Name, AttachmentMetadataFileName));
            if(entry == null)
            {
                // An attachment without a metadata file starts with empty metadata.
                return new ItemProviderMetadata();
            }
            var bytes = new byte[entry.Size];
            var stream = _zipFile.GetInputStream(entry);
            stream.Read(bytes, 0, bytes.Length);
            if(IsEncrypted)
            {
                bytes = new CipherOperation(_keyProvider, false).Execute(bytes);
            }
            // The decrypted bytes are parsed by the same MetadataFileSupport that SaveMetadata
            // uses to serialize them.
            return MetadataFileSupport.ReadMetadataFromBuffer(bytes);
        }

        private readonly ZipEntry _zipEntry;
        private readonly ZipFile _zipFile;
        private readonly ICipherKeyProvider _keyProvider;
    }
}
