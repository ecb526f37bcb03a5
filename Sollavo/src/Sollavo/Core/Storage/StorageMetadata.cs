/*
 * Defines the metadata keys a file storage records about itself: an identity, save time and count,
 * password values, product year, backup state and a form-year flag. Each key pairs a name from the
 * string constants below with the value type it holds, and every one has PersistValue set.
 */
using System;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// This class defines metadata keys for a simple file storage.
    /// Metadata entries which have 'PersistValue' set will be stored in the storage.
    /// </summary>
    public sealed class StorageMetadata
    {
        /// <summary>
        /// The name is "StorageId", not "Id", so lookups by name must use IdName. Constants can be
        /// used before their declaration because const values are fixed at compile time, unlike
        /// static readonly initializers, which run in textual order.
        /// </summary>
        public static readonly MetadataKey Id = new MetadataKey
        {
            Name = IdName,
            IntrinsicType = typeof(Guid),
            PersistValue = true
        };

        public static readonly MetadataKey SavedLast = new MetadataKey
        {
            Name = SavedLastName,
            IntrinsicType = typeof(DateTime),
            PersistValue = true
        };

        public static readonly MetadataKey SavedCount = new MetadataKey
        {
            Name = SavedCountName,
            IntrinsicType = typeof(int),
            PersistValue = true
        };

        public static readonly MetadataKey PasswordHash = new MetadataKey
        {
            Name = PasswordHashName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };

        public static readonly MetadataKey PasswordSalt = new MetadataKey
        {
            Name = PasswordSaltName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };

        public static readonly MetadataKey ProductYear = new MetadataKey
        {
            Name = ProductYearName,
            IntrinsicType = typeof(int),
            PersistValue = true
        };

        public static readonly MetadataKey BackupSavedLast = new MetadataKey
        {
            Name = BackupSavedLastName,
            IntrinsicType = typeof(DateTime),
            PersistValue = true
        };

        public static readonly MetadataKey BackupSavedCount = new MetadataKey
        {
            Name = BackupSavedCountName,
            IntrinsicType = typeof(int),
            PersistValue = true
        };

        /// <summary>
        /// Unlike the storage Id, which holds a Guid, the backup id holds a Variant.
        /// </summary>
        public static readonly MetadataKey BackupId = new MetadataKey
        {
            Name = BackupIdName,
            IntrinsicType = typeof (Variant),
            PersistValue = true
        };

        public static readonly MetadataKey BackupVersionCount = new MetadataKey
        {
            Name = BackupVersionCountName,
            IntrinsicType = typeof (int),
            PersistValue = true
        };

        public static readonly MetadataKey Password = new MetadataKey
        {
            Name = PasswordName,
            IntrinsicType = typeof(string),
            PersistValue = true
        };

        public static readonly MetadataKey IgnoreStoredFormYear = new MetadataKey
        {
            Name = IgnoreStoredFormYearName,
            IntrinsicType = typeof(bool),
            PersistValue = true
        };

        // NOTE : the names are here to allow 'switch' statements with constants for speed

        public const string IdName = "StorageId";
        public const string SavedLastName = "SavedLast";
        public const string SavedCountName = "SavedCount";
        public const string PasswordHashName = "PasswordHash"; // we should now use salt and hash separately
        public const string PasswordSaltName = "PasswordSalt"; // as above
        /// <summary>
        /// As with IdName, the persisted name differs from the field name, so name-based code must
        /// use this constant.
        /// </summary>
        public const string ProductYearName = "StorageProductYear";
        public const string BackupSavedLastName = "BackupSavedLast";
        public const string BackupSavedCountName = "BackupSavedCount";
        public const string BackupIdName = "BackupId";
        public const string BackupVersionCountName = "BackupVersionCount";
        public const string PasswordName = "Password";
        public const string IgnoreStoredFormYearName = "IgnoreStoredFormYear";
    }
}
