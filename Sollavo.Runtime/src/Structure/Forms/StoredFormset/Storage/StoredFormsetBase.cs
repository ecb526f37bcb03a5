/*
 * Base for stored formsets whose metadata arrives as possibly encrypted bytes. Subclasses supply
 * the raw metadata bytes and the loading of data. This class decrypts the metadata, builds the
 * descriptor and verifies a password, or a salt and hash, against it before handing the descriptor
 * to LoadItem. Encryption is on by default, and a null key provider falls back to
 * ApplicationKeyProvider.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Security;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public abstract class StoredFormsetBase : IStoredFormset
    {
        protected const string FormsetDataFileName = "Default.FormsetData";
        protected const string FormsetMetadataFileName = "container.meta";
        private ICipherKeyProvider _keyProvider;

        public StoredFormsetBase(FormsetId id, IFormsetDataFactory dataFactory, ICipherKeyProvider keyProvider = null)
        {
            Id = id;
            DataFactory = dataFactory;
            IsEncrypted = true;
            _keyProvider = keyProvider ?? new ApplicationKeyProvider();
        }

        protected abstract byte[] GetMetadataBytes();
        protected abstract IFormsetData LoadItem(IFormsetDescriptor descriptor);

        /// <summary>
        /// The cipher runs in decrypt mode only while IsEncrypted is set; otherwise the bytes are
        /// returned unchanged.
        /// </summary>
        protected virtual byte[] DecryptBytes(byte[] bytes)
        {
            if (IsEncrypted)
            {
                var op = new CipherOperation(KeyProvider, false);
                bytes = op.Execute(bytes);
            }

            return bytes;
        }

        protected virtual IFormsetDataFactory DataFactory { get; set; }
        protected virtual ICipherKeyProvider KeyProvider { get { return _keyProvider; } }

        public virtual bool IsEncrypted { get; set; }

        public virtual Action<byte[], string> AlternateMetadataSaver { get; set; }

        public abstract IAttachmentProvider Attachments { get; }

        public virtual IFormsetDescriptor GetDescriptor()
        {
            var buf = GetMetadataBytes();
            // Missing metadata bytes yield a descriptor holding only the id instead of failing.
            if (buf == null) return new FormsetDescriptor(Id);

            var metadata = MetadataFileSupport.ReadMetadataFromBuffer(DecryptBytes(buf));
            return new FormsetDescriptor(Id, metadata);
        }

        public virtual IFormsetData Load(string password = null)
        {
            var descriptor = GetDescriptor();
            // Verify runs before LoadItem, so reading the data starts only after Verify returns.
            descriptor.Verify(password, false);

            return LoadItem(descriptor);
        }

        public virtual IFormsetData Load(string salt, string hash)
        {
            var descriptor = GetDescriptor();
            descriptor.Verify(salt, hash, false);

            return LoadItem(descriptor);
        }

        public virtual FormsetId Id { get; protected set; }
    }
}
