/*
 * Stores one formset in its own folder, which holds a metadata file, a formset data file and an
 * Attachments subfolder. Save writes the metadata, then the formset data, then the attachments,
 * and finally clears the modified state. Every write is encrypted when IsEncrypted is set, and
 * reads are decrypted through the base class. LoadItem rebuilds the data from disk and wraps the
 * attachments in an in-memory decorator, so edits stay pending until the next Save. It also
 * reconciles the stored data with the descriptor metadata.
 */
namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Client;
    using Common;
    using Core;
    using Core.Collections;
    using Core.IO;
    using Core.Metadata;
    using Core.Security;
    using Core.Storage;
    using Core.Storage.FileSystem;
    using Core.Values;
    using Data;
    using Gibraltar.Agent;
    using Log = Gibraltar.Agent.Log;

    public class FileBasedStoredFormset
        : StoredFormsetBase
    {
        private readonly string _root;
        private readonly string _formsetDataFile;
        private readonly string _metadataFile;
        private IAttachmentProvider _attachments;

        public FileBasedStoredFormset(string root, FormsetId id, IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider = null)
            : base(id, dataFactory, keyProvider)
        {
            // Only paths are computed here; nothing touches the disk until a read or a save.
            _root = root;
            _formsetDataFile = Path.Combine(_root, FormsetDataFileName);
            _metadataFile = Path.Combine(_root, FormsetMetadataFileName);
        }

        protected override byte[] GetMetadataBytes()
        {
            // A formset with no metadata file yet gives null rather than an error.
            if (!File.Exists(_metadataFile))
            {
                return null;
            }

            return DecryptBytes(File.ReadAllBytes(_metadataFile));
        }

        public override IAttachmentProvider Attachments
        {
            get
            {
                if (_attachments == null)
                {
                    // Created on first use with the encryption flag as it is at that moment; later
                    // changes to IsEncrypted do not reach this provider.
                    _attachments = new FileBasedAttachmentProvider(System.IO.Path.Combine(_root, "Attachments"), KeyProvider)
                    {
                        IsEncrypted = IsEncrypted,
                    };
                }

                return _attachments;
            }
        }

        public void Save(IFormsetData data, bool newStoredFormset)
        {
            // Makes the folder for a new formset; the call does nothing when the folder already
            // exists.
            Directory.CreateDirectory(_root);

            data.PrepareForSave();
            data.UpdateFormVersionsInUse();
            // The metadata buffer is taken and written before SetFormsetLocation runs. The
            // location set below is therefore in the in-memory values but not in this metadata
            // write.
            var buffer = data.MetadataValues.WriteMetadataToBuffer();
            SaveBytes(buffer);
            SetFormsetLocation(data);

            byte[] formsetDataBuffer;
            using (var mstream = new MemoryStream())
            {
                data.WriteToStream(mstream);
                formsetDataBuffer = mstream.GetBytes();
            }

            SaveBytes(formsetDataBuffer, false);
            SaveAttachments(data);
            // Runs only after every write has succeeded, so a failure partway leaves the data
            // marked modified.
            data.ClearModified();
        }

        public void UpdateDescriptor(IFormsetDescriptor descriptor)
        {
            if (descriptor == null || descriptor.Metadata == null)
            {
                return;
            }

            // PrepareForSave runs before serializing, as Save does for the full data.
            descriptor.Metadata.PrepareForSave();

            var buffer = descriptor.Metadata.WriteMetadataToBuffer();
            SaveBytes(buffer);
        }

        protected void SaveBytes(byte[] bytes, bool isMetadata = true)
        {
            SaveBytes(
                isMetadata ? _metadataFile : _formsetDataFile,
                bytes,
                isMetadata);
        }

        private void SaveBytes(string filePath, byte[] bytes, bool isMetadata)
        {
            if (File.Exists(filePath))
            {
                FileAttributes attributes = File.GetAttributes(filePath);
                if (attributes.HasFlag(FileAttributes.ReadOnly))
                {
                    // The read-only flag is known to be set here, so XOR clears just that bit and
                    // keeps the other attributes.
                    File.SetAttributes(filePath, attributes ^ FileAttributes.ReadOnly);
                }
            }

            if (isMetadata && AlternateMetadataSaver != null)
            {
                // The folder name identifies the formset to the alternate saver; for formsets from
                // the repository it is the GUID in "N" format. The saver receives the bytes before
                // encryption.
                string directoryName = new FileInfo(filePath).Directory.Name;
                AlternateMetadataSaver(bytes, directoryName);
            }

            // Encryption uses the base class key provider; GetMetadataBytes and LoadItem decrypt
            // with DecryptBytes on the way back.
            if (IsEncrypted)
            {
                var op = new CipherOperation(KeyProvider, true);
                bytes = op.Execute(bytes);
            }

            File.WriteAllBytes(filePath, bytes);
        }

        private void SaveAttachments(IFormsetData data)
        {
            var provider = data.Attachments as MemoryAttachmentProviderDecorator;
            if (provider == null)
            {
                return;
            }

            // When the pending attachments already sit over a file-based provider, the decorator
            // commits its own changes to this folder.
            if (provider.Inner is FileBasedAttachmentProvider)
            {
                provider.CommitToProvider(this.Attachments);
                return;
            }

            var ids = new List<Variant>();

            // Otherwise each attachment is copied with its data and metadata, and any attachment
            // in this folder not among them is then deleted. Example: the data holds A and B and
            // the folder holds A and C; A is overwritten, B is created and C is deleted.
            foreach (var attachment in data.Attachments.Items)
            {
                var id = attachment.Id;
                var physicalAttachment = Attachments.GetOrCreateItem(id, out var createdAttachment);
                var buffer = attachment.ReadData();
                physicalAttachment.WriteData(buffer);
                attachment.Metadata.ForEach(v => physicalAttachment.Metadata[v.Key] = v.Value);
                physicalAttachment.SaveMetadata();
                ids.Add(physicalAttachment.Id);
            }

            foreach (var attachment in this.Attachments.Items)
            {
                if (!ids.Contains(attachment.Id))
                {
                    Attachments.Delete(attachment.Id);
                }
            }

            // Points the decorator at this folder's provider, so later edits are buffered against
            // what was just written.
            provider.Reset(Attachments);
        }

        protected override IFormsetData LoadItem(IFormsetDescriptor descriptor)
        {
            // Attachment edits stay in memory until SaveAttachments commits them.
            var wrapper = new MemoryAttachmentProviderDecorator(Attachments);
            var formsetData = DataFactory.Create(this.Id.Id.ToString("N"), wrapper);
            // Load the return

            var createdFile = false;
            var file = new FileInfo(_formsetDataFile);
            // A missing data file is created empty and then is not read, synchronized or given a
            // location, so a new formset loads as blank data.
            if (!file.Exists)
            {
                Directory.CreateDirectory(file.Directory.FullName);
                using (file.Create())
                {
                    // create an empty file.
                }

                createdFile = true;
            }

            var dataFile = new DataFile(file);
            if (!createdFile)
            {
                var formsetDataBytes = DecryptBytes(dataFile.Read());

                // DecryptBytes may return null, in which case the data stays as the factory made
                // it.
                if (formsetDataBytes != null)
                {
                    using (var mstream = new MemoryStream(formsetDataBytes))
                    {
                        formsetData.ReadFromStream(mstream);
                    }
                }

                // When synchronization reports changes, the metadata file is rewritten so the disk
                // matches the reconciled values.
                if (TrySynchronize(descriptor.Metadata, formsetData))
                {
                    var buffer = formsetData.MetadataValues.WriteMetadataToBuffer();
                    SaveBytes(buffer);
                }

                SetFormsetLocation(formsetData);
            }

            formsetData.ClearModified();
            return formsetData;
        }

        private bool TrySynchronize(IMetadata metadata, IFormsetData formsetData)
        {
            try
            {
                // Any exception is logged as a warning and treated as no change, so opening the
                // formset still succeeds.
                return MetadataSynchronizer.Synchronize(metadata, formsetData);
            }
            catch (Exception ex)
            {
                Gibraltar.Agent.Log.Warning(
                    ex,
                    nameof(FileBasedStoredFormset),
                    nameof(FileBasedStoredFormset.TrySynchronize),
                    $"The following error occurred synchronizing return {this.Id} data with its descriptor metadata during opening a return: {ex}");
                return false;
            }
        }

        private void SetFormsetLocation(IFormsetData formsetData)
        {
            // Records the formset folder path as a metadata value, creating the entry if it is
            // absent.
            formsetData.MetadataValues.GetOrCreateItem(FormsetMetadata.FormsetLocation, out var created).Value = _root;
        }
    }
}
