using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.StoredFormset;

namespace Sollavo.Runtime.Backup.Forms.StoredFormset.Storage
{
    #region EventArgs

    /// <summary>
    /// Payload raised by the static export and import events, giving the formset data, the id it
    /// was requested under and the id it actually ended up under.
    /// </summary>
    public class FormsetInOutEventArgs : EventArgs
    {
        public FormsetInOutEventArgs(IFormsetData formsetData, FormsetId formsetId, FormsetId actualId = null, FormsetInOutType type = FormsetInOutType.Unknown)
        {
            this.Type = type;
            this.FormsetData = formsetData;
            this.FormsetId = formsetId;
            // A null actualId falls back to formsetId, so IsStoredAsCopy is false unless a
            // distinct id was passed in.
            this.ActualId = actualId ?? formsetId;
        }

        public IFormsetData FormsetData { get; private set; }

        public FormsetId FormsetId { get; private set; }

        /// <summary>
        /// The id of the item that is actually stored in the repository. If this differs from <see cref="FormsetId"/>, then the formset
        /// has been stored as a copy, and this id is guaranteed to be unique in its repository.
        /// </summary>
        public FormsetId ActualId { get; set; }

        /// <summary>
        /// Indicates that we *tried* to store this formset with id <see cref="FormsetId"/>, but we *actually* stored it with id
        /// <see cref="ActualId"/> because of a conflict stemming from a formset already existing with the same id.
        /// </summary>
        public bool IsStoredAsCopy { get { return FormsetId != ActualId; } }

        public FormsetInOutType Type { get; private set; }
    }

    public enum FormsetInOutType
    {
        Unknown,
        ImportExport,
        BackupRestore
    }

    #endregion

    #region Services

    /// <summary>
    /// Client backup service that copies stored formsets from ItemRepository into
    /// BackupItemRepository as versioned FormsetBackupIds, and restores them back either over the
    /// original id or under a fresh Guid.
    /// </summary>
    public class ClientStoredFormsetBackupService : StoredFormsetBackupServiceBase
    {
        /// <summary>
        /// Each cache field is kept only while the matching UseCached flag is set; the Reset
        /// methods clear the field but not the flag.
        /// </summary>
        protected IEnumerable<IFormsetDescriptor> CachedBackupDescriptors;
        protected IItemProvider<FormsetId, IStoredFormset> CachedBackupItems;
        protected IEnumerable<IFormsetDescriptor> CachedRestoreDescriptors;
        protected IItemProvider<FormsetId, IStoredFormset> CachedRestoreItems;

        public ClientStoredFormsetBackupService(Variant id, IBackupServiceConfiguration configuration = null, IStoredFormsetRepository itemRepository = null, IStoredFormsetRepository backupItemRepository = null, FormsetInOutType type = FormsetInOutType.Unknown)
            : base(id)
        {
            this.Type = type;
            this.Configuration = configuration;
            this.ItemRepository = itemRepository;
            this.BackupItemRepository = backupItemRepository;
        }

        #region ExportingFormset Event

        /// <summary>
        /// Static event that fires when a formset is being exported
        /// </summary>
        public static event EventHandler<FormsetInOutEventArgs> ExportingFormset;

        /// <summary>
        /// Static event that fires when a formset is being imported
        /// </summary>
        public static event EventHandler<FormsetInOutEventArgs> ImportingFormset;

        /// <summary>
        /// Static method that fires the ImportingFormset event
        /// </summary>
        public static void OnImportingFormset(object sender, FormsetInOutEventArgs args)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot cause a null invocation.
            var handler = ImportingFormset;
            if (handler != null)
                handler(sender, args);
        }

        public static void OnExportingFormset(object sender, FormsetInOutEventArgs args)
        {
            var handler = ExportingFormset;
            if (handler != null)
                handler(sender, args);
        }
        #endregion

        #region IBackupServiceBase implementations

        protected override IEnumerable<IFormsetDescriptor> GetDescriptors()
        {
            var cached = this.CachedRestoreDescriptors;

            // With caching off, the repository is queried on every call and the field stays null,
            // so stale descriptors are never served.
            if (cached == null || !UseCachedRestoreData)
            {
                cached = this.ItemRepository.FormsetDescriptors;
                this.CachedRestoreDescriptors = this.UseCachedRestoreData ? cached : null;
            }

            return cached;
        }

        protected IItemProvider<FormsetId, IStoredFormset> GetItems()
        {
            var cached = this.CachedRestoreItems;

            if (cached == null || !UseCachedRestoreData)
            {
                cached = this.ItemRepository.StoredFormsets;
                this.CachedRestoreItems = this.UseCachedRestoreData ? cached : null;
            }

            return cached;
        }

        protected override IEnumerable<IFormsetDescriptor> GetBackupDescriptors()
        {
            var cached = this.CachedBackupDescriptors;

            if (cached == null || !UseCachedBackupData)
            {
                // The unnamed-descriptor purge runs before the first descriptor read, so the list
                // that is returned has already been through it.
                this.CleanupDescriptors();

                cached = this.BackupItemRepository.FormsetDescriptors;
                this.CachedBackupDescriptors = this.UseCachedBackupData ? cached : null;
            }

            return cached;
        }

        private bool HasCleanedUpData;

        /// <summary>
        /// Runs at most once per instance. It forces caching on for the duration so that the
        /// repeated GetBackupItems calls reuse one provider, and then puts the caller's flag back.
        /// </summary>
        private void CleanupDescriptors()
        {
            if (!HasCleanedUpData)
            {
                var useCache = this.UseCachedBackupData;

                this.UseCachedBackupData = true;
                this.CachedBackupDescriptors = this.BackupItemRepository.FormsetDescriptors;
                // The flag is set before the deletes, so a re-entrant call from
                // HandleBackupVersionCountExceededLimit will not start the purge again.
                this.HasCleanedUpData = true;

                // at least one forms job was saved without a name, ignore descriptors without name and clean from repository
                BackupItemRepository.FormsetDescriptors.AsEnumerable().Where(d => !d.Metadata.HasValue(StandardMetadataTypes.Name))
                    .ForEach(d =>
                    {
                        GetBackupItems().Delete(d.Id);
                        HandleBackupVersionCountExceededLimit(d.Id);
                    });

                // CachedBackupDescriptors still holds the pre-purge list here even when caching is
                // turned back off; GetBackupDescriptors then re-reads because the flag is false.
                this.UseCachedBackupData = useCache;
            }
        }

        protected IItemProvider<FormsetId, IStoredFormset> GetBackupItems()
        {
            var cached = this.CachedBackupItems;

            if (cached == null || !this.UseCachedBackupData)
            {
                cached = this.BackupItemRepository.StoredFormsets;
                this.CachedBackupItems = this.UseCachedBackupData ? cached : null;
            }

            return cached;
        }

        protected override void ResetCachedBackupData()
        {
            this.CachedBackupDescriptors = null;
            this.CachedBackupItems = null;
        }

        protected override void ResetCachedRestoreData()
        {
            this.CachedRestoreDescriptors = null;
            this.CachedRestoreItems = null;
        }

        /// <summary>
        /// ID as stored in the persisted Variant
        /// </summary>
        protected override Variant IdToVariant(FormsetId id)
        {
            // this is the inner id of the FormsetBackupId
            // Will not include Version etc
            return id.Id;
        }

        protected override FormsetId CreateItemBackupId(FormsetId innerId, string name, int version)
        {
            return new FormsetBackupId(innerId, name, version);
        }

        /// <summary>
        /// ID of a Non-versioned item. Only has a name and an Id.
        /// </summary>
        protected override FormsetId CreateNonVersionedItemId(FormsetId innerId, string name)
        {
            return new FormsetBackupId(innerId, name);
        }

        protected override void Backup(FormsetId id)
        {
            //Get item for this id from 2nd Repository
            var storedItem = this.GetItems().GetItem(id);
            // A missing source item gives a null here, and BackupItem treats that as nothing to
            // back up.
            this.BackupItem(storedItem);
        }

        protected virtual void BackupItem(IStoredFormset storedItem)
        {
            if (storedItem == null)
                return;

            // A MaxVersionCount of zero or less disables backup entirely, so nothing is written
            // and no export event fires.
            if (Configuration.MaxVersionCount <= 0)
                return;

            // If there is no descriptor in the backup db, then there is no old version of this formsetId in the backup db and we start from -1
            var descriptor = this.GetBackedUpItemDescriptorsQuery(storedItem.Id).LastOrDefault();
            // A null descriptor means no earlier backup exists, and GetBackupItemVersion receives
            // null metadata for that case.
            var backupItemVersion = GetBackupItemVersion(descriptor == null ? null : descriptor.Metadata);

            IFormsetData formsetData = storedItem.LoadSecure();
            // Export listeners see the data before backup metadata is added to it.
            OnExportingFormset(this, new FormsetInOutEventArgs(formsetData, storedItem.Id, null, Type));

            this.AddBackupMetadata(formsetData.MetadataValues, storedItem.Id.Id, backupItemVersion);

            // fall back to the name of the formset, if no title
            var name = GetNameMetadata(formsetData.AsMetadata());
            var backupId = this.CreateBackupId(storedItem.Id, name, backupItemVersion);

            //The file name's suffix is updated with the counter increment here
            int counter = 0;
            // On a key clash, " (1)", " (2)" and so on are tried until a free key is found. For
            // example, if "Smith" and "Smith (1)" both exist, the backup is saved as "Smith (2)".
            IStoredFormset existingBackupItem = this.GetBackupItems().GetItem(backupId);
            while (existingBackupItem != null)
            {
                counter++;

                var compositeId = backupId as FormsetBackupId;
                // An id that is not a FormsetBackupId cannot take a suffix, so the backup is
                // dropped rather than overwriting the existing item.
                if (compositeId == null)
                    return;

                // The suffix is changed on the same backupId object, so the next GetItem lookup
                // uses the new key.
                compositeId.SuffixedFileNameText = " ({0})".FormatWith(counter);

                existingBackupItem = this.GetBackupItems().GetItem(backupId);
            }

            BackupItemRepository.Save(new PersistableFormsetData(backupId, formsetData));
        }

        protected override void Restore(FormsetId backupId, bool asCopy)
        {
            //Get item for this id from Backup Repository
            var backupStoredItem = this.GetBackupItems().GetItem(backupId);
            RestoreItem(backupStoredItem, asCopy);
        }

        protected virtual void RestoreItem(IStoredFormset backupStoredItem, bool asCopy)
        {
            if (backupStoredItem == null)
                return;

            IFormsetData restoredFormSetData = backupStoredItem.LoadSecure();

            // Get the backup formset Id
            Guid restoreId = GetBackupItemId(restoredFormSetData.MetadataValues).AsGuid;
            // Create the formset Id for restore item
            FormsetId restoredFormSetId = new FormsetId(asCopy ? Guid.NewGuid() : restoreId);

            var backupName = GetNameMetadata(backupStoredItem.GetDescriptor().Metadata);

            if (asCopy)
            {
                this.AddDuplicateNameMetadata(restoredFormSetData.MetadataValues, backupName);
            }

            // The event is raised before the backup metadata is stripped, so handlers can still
            // read it; its ActualId is the id the restore will be saved under.
            OnImportingFormset(this, new FormsetInOutEventArgs(restoredFormSetData, backupStoredItem.Id, restoredFormSetId, Type));

            this.RemoveBackupMetadata(restoredFormSetData.MetadataValues);
            ItemRepository.Save(new PersistableFormsetData(restoredFormSetId, restoredFormSetData));
        }

        protected override RestoreEventArgs<FormsetId> ConfirmRestore(FormsetId id)
        {
            // Only FormsetBackupIds can be confirmed; any other id type fails here instead of
            // reaching the base logic.
            var compositeId = id as FormsetBackupId;
            if (compositeId == null)
                throw new ArgumentOutOfRangeException("id", "No matching backup id found in backup repository.");
            return base.ConfirmRestore(id);
        }
        #endregion

        #region BackupServiceBase<IFormsetDescriptor, FormsetId, Variant> implementations
        protected override IFormsetDescriptor GetBackupDescriptor(FormsetId id)
        {
            //Get actual Id version of FormsetBackupId
            var backupId = id as FormsetBackupId;
            // Any exception from the lookup, including SingleOrDefault finding more than one
            // match, is turned into null, so callers cannot tell a duplicate from a missing
            // backup.
            try
            {
                if (null == backupId)
                    return null;

                return this.BackupDescriptors.SingleOrDefault(d => CompareIds(d, backupId));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool CompareIds(IFormsetDescriptor d, FormsetBackupId backupId)
        {
            var id = d.Id as FormsetBackupId;
            if (null == id)
                return false;

            // A match needs FormsetId equality, the same version, and the same filename after
            // conversion through FileNameConverter; two null filenames count as equal.
            return d.Id.Equals(backupId)
                        && CompareVersion(((FormsetBackupId)d.Id).Version, backupId.Version)
                        && CompareTo(FileNameConverter.FilenameToVariant(id.Filename).AsString, FileNameConverter.FilenameToVariant(backupId.Filename).AsString)
                        == 0;
        }

        /// <summary>
        /// Null-tolerant ordinal-style comparison in which null sorts before any string.
        /// </summary>
        private static int CompareTo(string left, string right)
        {
            if (left == null && right == null)
                return 0;

            if (left == null)
                return -1;

            if (right == null)
                return 1;

            return left.CompareTo(right);
        }

        protected override bool HasExceededBackupVersionLimit(FormsetId id)
        {
            // Count all Ids with the same Id minus Version #
            var backups = this.GetBackedUpItemDescriptorsQuery(id);
            // The limit is exceeded only when the count is strictly greater, so exactly
            // MaxVersionCount backups is still allowed.
            return backups.Count() > Configuration.MaxVersionCount;
        }

        protected override void ChangeKey(FormsetId id, string name, int currentVersion, int newVersion)
        {
            var currentVersionedId = this.CreateBackupId(id, name, currentVersion);
            var newVersionedId = this.CreateBackupId(id, name, newVersion);

            this.GetBackupItems().ChangeKey(currentVersionedId, newVersionedId);
        }

        protected override void UpdateBackedUpItemVersionMetadata(FormsetId id, string name, int newVersion)
        {
            var newVersionedId = this.CreateBackupId(id, name, newVersion);

            // This creates an empty item if none exists at the new key, and then saves it with
            // only the version metadata set.
            var newVersionStoredItem = this.GetBackupItems().GetOrCreateItem(newVersionedId, out _);
            var formsetData = newVersionStoredItem.LoadSecure();

            var versionValue = formsetData.MetadataValues.GetOrCreateItem(StorageMetadata.BackupVersionCount, out _);
            versionValue.Value = newVersion;

            BackupItemRepository.Save(new PersistableFormsetData(newVersionedId, formsetData));
        }

        protected override void DeleteBackupItem(FormsetId id, string name, int version)
        {
            var oldVersionedId = this.CreateBackupId(id, name, version);
            this.GetBackupItems().Delete(oldVersionedId);
        }

        protected override IEnumerable<IMetadata> GetBackedUpItemMetadata(FormsetId id)
        {
            // Note LoadMetadata() cannot be called here since InneroutsService requires it to be the full metadata values
            // in order to call IFormsetData.TranslateUpdate(data) where data is the formset data of another type and version
            return this.GetBackedUpItemDescriptorsQuery(id).Select(desc => desc.Metadata);
        }

        #endregion
        public FormsetInOutType Type { get; private set; }

    }

    #endregion

    #region Backup/Restore Ids and Descriptors

    /// <summary>
    /// Backup key made up of the inner formset id plus a name and a version. Version is -1 for
    /// non-versioned ids, and the filename parts can be changed after construction, which alters
    /// the lookup key.
    /// </summary>
    public class FormsetBackupId : FormsetId
    {
        public FormsetBackupId(FormsetId id, string name)
            : this(id, name, -1)
        {
        }

        public FormsetBackupId(FormsetId id, string name, int version)
            : base(id.Id)
        {
            this.Version = version;
            this.Name = name;
        }

        public int Version { get; private set; }
        public string Name { get; private set; }
        public string PrefixedFileNameText { get; set; }
        public string SuffixedFileNameText { get; set; }
        public string Filename { get; set; }
    }

    #endregion
}
