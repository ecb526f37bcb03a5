/*
 * Keeps a formset in a zip archive held in memory. The constructor decrypts the incoming stream
 * into a private buffer and opens it as a zip, and reads and writes then work on that buffer. Save
 * re-encrypts the buffer into the caller's stream when IsEncrypted is set. The archive holds a
 * metadata entry, a data entry and attachment entries, all reached through one shared ZipFile, and
 * each write is its own BeginUpdate/CommitUpdate pair.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using Sollavo.Core.Storage;
using Sollavo.Core.Storage.Zip.DataSource;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class ZipBasedCompressedStoredFormset : StoredFormsetBase
    {
        private ZipFile _zipFile;
        private IAttachmentProvider _attachments;
        private MemoryStream _internalStream = new MemoryStream();

        public ZipBasedCompressedStoredFormset(Stream zipStream, FormsetId id, IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider) : base(id, dataFactory, keyProvider)
        {
            // The incoming bytes are decrypted unconditionally here; IsEncrypted only affects the
            // later metadata, data and Save paths.
            var cipherOp = new CipherOperation(keyProvider, false);

            // Copying starts from position 0, so the caller's stream must be seekable.
            zipStream.Position = 0;
            var mem = new MemoryStream();
            zipStream.CopyTo(mem);
            var bytes = mem.ToArray();
            bytes = cipherOp.Execute(bytes);
            new MemoryStream( bytes){Position = 0}.CopyTo(_internalStream);

            // The zip does not own the buffer, so closing it leaves _internalStream usable for
            // Save.
            _zipFile = new ZipFile(_internalStream) { IsStreamOwner = false };
        }

        public ZipBasedCompressedStoredFormset(Stream zipStream, IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider) : this(zipStream, null, dataFactory, keyProvider)
        {
            // The id comes from metadata: the BackupId entry when present, else the
            // ReturnHeader.Id value, both read as GUIDs.
            var descriptor = GetDescriptor();
            if (descriptor != null)
            {
                if (descriptor.Metadata.HasValue(StorageMetadata.BackupId))
                {
                    Id = descriptor.Metadata.GetValue(StorageMetadata.BackupId).AsGuid;
                }
                else
                {
                    Id = descriptor.Metadata.GetValue("ReturnHeader.Id").AsGuid;
                }
            }
        }

        public ZipBasedCompressedStoredFormset(IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider) : this(new MemoryStream(), dataFactory, keyProvider)
        {
        }

        public override IAttachmentProvider Attachments
        {
            get
            {
                if (_attachments == null)
                {
                    // Created once over the shared zip and key provider, so attachment writes land
                    // in the archive that Save serializes.
                    _attachments = new ZipBasedAttachmentProvider(_zipFile, KeyProvider);
                }

                return _attachments;
            }
        }

        protected override byte[] GetMetadataBytes()
        {
            var md = _zipFile.GetEntry(FormsetMetadataFileName);
            if (md == null)
            {
                return null;
            }

            // The buffer is sized from the entry's uncompressed Size and filled by a single Read
            // call.
            var buf = new byte[md.Size];
            _zipFile.GetInputStream(md).Read(buf, 0, buf.Length);
            return buf;
        }

        public void Save(IFormsetData data, Stream outputStream)
        {
            // Metadata, data and attachments are written into the in-memory archive first. Only
            // then is the buffer rewound and copied out, encrypted when IsEncrypted is set.
            SaveMetadata(data);
            SaveFormset(data);
            SaveAttachments(data);

            _internalStream.Flush();
            _internalStream.Position = 0;

            if (IsEncrypted)
            {
                var cipherOp = new CipherOperation(KeyProvider, true);
                var bytes = _internalStream.ToArray();
                bytes = cipherOp.Execute(bytes);
                var s = new MemoryStream(bytes) {Position = 0};
                outputStream.CopyFrom(s);
            }
            else
            {
                outputStream.CopyFrom(_internalStream);
            }
        }

        private void SaveMetadata(IFormsetData data)
        {
            MetadataSynchronizer.PrepareForSave(data);
            FormsetMetadata.UpdateFormVersionsInUse(data);

            using (var bufStream = new MemoryStream(MetadataFileSupport.WriteMetadataToBuffer(data.MetadataValues)))
            {
                // Metadata is committed in its own update, before SaveFormset adds the data entry.
                _zipFile.BeginUpdate();
                _zipFile.Add(new StreamDataSource(bufStream), FormsetMetadataFileName);
                _zipFile.CommitUpdate();
            }
        }

        private void SaveFormset(IFormsetData data)
        {
            byte[] bytes;
            using (var stream = new MemoryStream())
            {
                data.WriteToStream(stream, false);
                bytes = stream.GetBytes();
            }

            using (var bufStream = new MemoryStream(bytes))
            {
                _zipFile.BeginUpdate();
                _zipFile.Add(new StreamDataSource(bufStream), FormsetDataFileName);
                _zipFile.CommitUpdate();
            }
        }

        private void SaveAttachments(IFormsetData data)
        {
            var memoryAtts = data.Attachments as MemoryAttachmentProviderDecorator;
            if (memoryAtts == null)
            {
                return;
            }

            if (memoryAtts.Inner is AttachmentProviderAdapter)
            {
                //we have changed something so we need to commit this to the physical layer and reset our attachment store
                memoryAtts.CommitToProvider(Attachments);
                return;
            }

            // Unless the decorator wraps an AttachmentProviderAdapter, each attachment is copied
            // into the zip through GetOrCreateItem. The decorator is then reset onto the zip
            // attachments.
            foreach (var att in data.Attachments.Items)
            {
                bool __;
                var phys = Attachments.GetOrCreateItem(att.Id, out __);
                var buf = att.ReadData();
                phys.WriteData(buf);
                att.Metadata.ForEach(v => phys.Metadata[v.Key] = v.Value);
                phys.SaveMetadata();
            }

            memoryAtts.Reset(Attachments);
        }

        protected override IFormsetData LoadItem(IFormsetDescriptor descriptor)
        {
            var atts = new MemoryAttachmentProviderDecorator(Attachments);
            var data = DataFactory.Create(Id.ToString(), atts);

            // Reads the whole data entry, decrypts it when IsEncrypted is set and fills the data
            // from it.
            var fsd = _zipFile.GetEntry(FormsetDataFileName);
            var buf = new byte[fsd.Size];
            _zipFile.GetInputStream(fsd).Read(buf, 0, buf.Length);
            var buffer = DecryptBytes(buf);
            buf = null;

            if (buffer != null)
            {
                using (var stream = new MemoryStream(buffer))
                {
                    data.ReadFromStream(stream);
                }
            }

            // A metadata change found by synchronization is written back to the archive before the
            // modified flags are cleared.
            if (MetadataSynchronizer.Synchronize(descriptor.Metadata, data))
            {
                SaveMetadata(data);
            }

            data.ClearModified();

            return data;
        }
    }
}
