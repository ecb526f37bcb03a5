/*
 * Keeps a formset's password as a salt and hash in its metadata, and exposes its name, type and
 * form names from a dynamic bag. SetPassword checks the old password through Verify unless the
 * caller is an admin, then stores a new salted hash. Verify checks a plain password against the
 * stored values, or compares a given salt and hash with them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Core.Extensions;
using Sollavo.Core.Security;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public partial class FormsetDescriptor : DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
    {
        private readonly DateTime _cutoffDate = new DateTime(2013, 12, 01);

        public FormsetDescriptor()
        {
        }

        public FormsetDescriptor(FormsetId id, IMetadata metadata)
        {
            Id = id;
            // Fills the inherited Metadata from the given object through CopyFrom rather than
            // assigning the reference.
            Metadata.CopyFrom(metadata);
        }

        public FormsetDescriptor(FormsetId id)
            : this(id, new DynamicMetadata())
        {
        }

        public void SetPassword(string oldPassword, string newPassword, bool isAdmin=false)
        {
            // On a mismatch Verify throws InvalidCredentialException, so the new hash is never
            // written.
            if (!isAdmin)
                Verify(oldPassword);
            var newSaltedHash = SaltedHash.Create(newPassword);
            Metadata.SetValue(StorageMetadata.PasswordSalt, newSaltedHash.Salt);
            Metadata.SetValue(StorageMetadata.PasswordHash, newSaltedHash.Hash);
        }

        public void Verify(string password, bool isAdmin=false)
        {
            if (isAdmin) return;
            var salt = Salt;
            var hash = Hash;
            // With no password stored, any password, including null, passes.
            if (string.IsNullOrEmpty(salt) && string.IsNullOrEmpty(hash))
                return;

            if (!SaltedHash.Create(salt, hash).Verify(password))
                throw new InvalidCredentialException();
        }

        public void Verify(string salt, string hash, bool isAdmin = false)
        {
            if (isAdmin) return;
            // A missing stored value reads as an empty string, so empty arguments match an unset
            // password.
            if (string.Compare(Salt, salt, StringComparison.InvariantCulture) != 0 ||
                string.Compare(Hash, hash, StringComparison.InvariantCulture) != 0)
                throw new InvalidCredentialException();
        }

        /// <summary>
        /// Absent metadata yields string.Empty instead of a failed lookup.
        /// </summary>
        private string Salt => Metadata.HasValue(StorageMetadata.PasswordSalt)
            ? Metadata.GetMetadataValue(StorageMetadata.PasswordSalt).Value.AsString
            : string.Empty;

        private string Hash => Metadata.HasValue(StorageMetadata.PasswordHash)
            ? Metadata.GetMetadataValue(StorageMetadata.PasswordHash).Value.AsString
            : string.Empty;

        public string Name
        {
            get => (string) (Bag.Name ?? string.Empty);
            set
            {
                Bag.Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Type
        {
            get => (string) (Bag.ReturnHeader_Type ?? string.Empty);
            set
            {
                Bag.ReturnHeader_Type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        public IEnumerable<string> Forms
            => Bag.Formset_Forms == null ? Enumerable.Empty<string>() : ((IEnumerable<dynamic>)Bag.Formset_Forms).Cast<IEnumerable<dynamic>>().Select(l => l.First() as string);

    }
}
