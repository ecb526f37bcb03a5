using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Data;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Backup.Generic.StoredItem.Storage
{
    /// <summary>
    /// Provides the backup service for backing up a resource (ex. Process) saved to disk in the client's file structure.
    /// </summary>
    /// <typeparam name="TItem">The type of item to be described.</typeparam>
    /// <remarks>NOTE: The generic type cannot be refactored to use the DocumentOb interface because of restrictions on the IStoredItem class.</remarks>
    public class ClientStoredItemBackupService<TItem> : BackupServiceBase<IStoredItemDescriptor, Variant, Variant> where TItem : IMetadataItemProvider, new()
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientStoredItemBackupService{TItem}"/> class.
        /// </summary>
        /// <param name="id">A unique identifier given to this instance of the IBackupService interface.</param>
        public ClientStoredItemBackupService(Variant id) : this(id, null, null, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientStoredItemBackupService{TItem}"/> class.
        /// </summary>
        /// <param name="id">A unique identifier given to this instance of the IBackupService interface.</param>
        /// <param name="configuration">The configurable settings used to construct the service.</param>
        /// <param name="itemRepository">The repository which houses the items that can be backed up and restored.</param>
        /// <param name="backupItemRepository">The repository used for storing the backups for the repository.</param>
        public ClientStoredItemBackupService(Variant id, IBackupServiceConfiguration configuration, IStoredItemRepository<TItem> itemRepository, IStoredItemRepository<TItem> backupItemRepository)
            : base(id)
        {
            Configuration = configuration;
            ItemRepository = itemRepository;
            BackupItemRepository = backupItemRepository;
        }

        /// <summary>
        /// Gets or sets the IStoredItemRepository for querying items to be backed up.
        /// </summary>
        /// <value>The IStoredItemRepository for querying items to be backed up.</value>
        public virtual IStoredItemRepository<TItem> ItemRepository { get; set; }

        /// <summary>
        /// Gets or sets the IStoredItemRepository for querying backups.
        /// </summary>
        /// <value>The IStoredItemRepository for querying backups.</value>
        public virtual IStoredItemRepository<TItem> BackupItemRepository { get; set; }

        /// <summary>
        /// An <see cref="Action"/> which holds any other code which needs to be executed for an object after it is restored.
        /// </summary>
        public Action<TItem> RestoreAction;

        /// <summary>
        /// Performs the restoral action for the given item before it is persisted to the repository.
        /// </summary>
        /// <param name="item">The item passed to the restoral action.</param>
        public virtual void PerformRestoreAction(TItem item)
        {
            if (RestoreAction != null)
            {
                RestoreAction(item);
            }
        }

        protected IEnumerable<IStoredItemDescriptor> CachedRestoreDescriptors;

        protected IItemProvider<Variant, IStoredItem<TItem>> CachedRestoreItems;

        /// <summary>
        /// Gets the collection from which item to be backed up are selected.
        /// </summary>
        protected override IEnumerable<IStoredItemDescriptor> GetDescriptors()
        {
            var localCachedRestoreDescriptors = CachedRestoreDescriptors;
            // The cache is only read while UseCachedRestoreData is true. When it is false, the
            // repository is queried again and any cached list is cleared.
            if (localCachedRestoreDescriptors == null || !UseCachedRestoreData)
            {
                // ToList takes a snapshot, so a cached list does not follow later changes to the
                // repository until ResetCachedRestoreData is called.
                localCachedRestoreDescriptors = ItemRepository.Descriptors
                    .ToList();
                CachedRestoreDescriptors = UseCachedRestoreData ? localCachedRestoreDescriptors : null;
            }
            return localCachedRestoreDescriptors;
        }

        protected IItemProvider<Variant, IStoredItem<TItem>> GetItems()
        {
            var localCachedRestoreItems = CachedRestoreItems;
            if (localCachedRestoreItems == null || !UseCachedRestoreData)
            {
                localCachedRestoreItems = ItemRepository.Items;
                CachedRestoreItems = UseCachedRestoreData ? localCachedRestoreItems : null;
            }
            return localCachedRestoreItems;
        }


        protected IEnumerable<IStoredItemDescriptor> CachedBackupDescriptors;

        protected IItemProvider<Variant, IStoredItem<TItem>> CachedBackupItems;

        /// <summary>
        /// Gets the collection from which backup items are selected.
        /// </summary>
        protected override IEnumerable<IStoredItemDescriptor> GetBackupDescriptors()
        {
            var localCachedBackupDescriptors = CachedBackupDescriptors;
            // This is the same caching rule as the restore descriptors, but it is controlled by
            // UseCachedBackupData.
            if (localCachedBackupDescriptors == null || !UseCachedBackupData)
            {
                localCachedBackupDescriptors = BackupItemRepository.Descriptors
                    .ToList();
                CachedBackupDescriptors = UseCachedBackupData ? localCachedBackupDescriptors : null;
            }
            return localCachedBackupDescriptors;
        }

        protected IItemProvider<Variant, IStoredItem<TItem>> GetBackupItems()
        {
            var localCachedBackupItems = CachedBackupItems;
            if (localCachedBackupItems == null || !UseCachedBackupData)
            {
                localCachedBackupItems = BackupItemRepository.Items;
                CachedBackupItems = UseCachedBackupData ? localCachedBackupItems : null;
            }
            return localCachedBackupItems;
        }

        protected override void ResetCachedBackupData()
        {
            CachedBackupDescriptors = null;
            CachedBackupItems = null;
        }

        protected override void ResetCachedRestoreData()
        {

            CachedRestoreDescriptors = null;
            CachedRestoreItems = null;
        }

        /// <inheritdoc />
        protected override Variant IdToVariant(Variant id)
        {
            return id;
        }

        protected override Variant CreateItemBackupId(Variant innerId, string name, int version)
        {
            // The versioned and non-versioned ids both come from VersionedId.Id. The version -1
            // passed below gives the form that has no ".Version" suffix.
            return new VersionedId(innerId, name, version).Id;
        }

        protected override Variant CreateNonVersionedItemId(Variant innerId, string name)
        {
            return new VersionedId(innerId, name, -1).Id;
        }

        /// <summary>
        /// Performs the backup action upon the given query.
        /// </summary>
        /// <param name="id">The id to backup.</param>
        /// <remarks>This method performs the backup.</remarks>
        protected override void Backup(Variant id)
        {
            // An id that is not found yields a null item, which BackupItem skips without error.
            var storedItem = GetItems().GetItem(id);
            BackupItem(storedItem);
        }

        protected virtual void BackupItem(IStoredItem<TItem> storedItem)
        {
            if (storedItem == null)
            {
                return;
            }

            // A limit of zero or less turns backup off: nothing is written.
            if (Configuration.MaxVersionCount <= 0)
            {
                return;
            }
            // The last descriptor in the query is taken as the latest backup. The version number
            // depends on that query returning backups in version order.
            var backupDescriptor = GetBackedUpItemDescriptorsQuery(storedItem.Id).LastOrDefault();
            // First get the version for the backup item, based on the latest existing backup (if any)
            var backupItemVersion = GetBackupItemVersion(backupDescriptor?.Metadata);

            // Next load the document, added necessary info to the metadata then create the backup id
            bool isNew;
            var item = storedItem.Load();
            // The backup metadata is added to the loaded item before the name is read and before
            // saving, so the stored backup carries its original id and version.
            AddBackupMetadata(item.MetadataValues, storedItem.Id, backupItemVersion);
            var name = GetNameMetadata(item.AsMetadata());
            var backupId = CreateBackupId(storedItem.Id, name, backupItemVersion);

            // Create the backup item
            GetBackupItems().GetOrCreateItem(backupId, out isNew).Save(item);
        }

        /// <summary>
        /// Performs the restoral action upon the given query.
        /// </summary>
        /// <param name="backupId">The backup id to restore.</param>
        /// <param name="asCopy">Indicates whether or not to restore as a copy (with new id).</param>
        /// <remarks>This method performs the restoral.</remarks>
        protected override void Restore(Variant backupId, bool asCopy)
        {
            var descriptor = BackupItemRepository.GetDescriptorById(backupId);
            if (descriptor == null)
            {
                // An unknown backup id raises an error here, while a null item in RestoreItem is
                // skipped without error.
                throw new ArgumentOutOfRangeException(nameof(backupId), "Unable to restore item.  Backup Id was not found in the backup repository.");
            }

            var backupStoredItem = GetBackupItems().GetItem(descriptor.Id);
            RestoreItem(backupStoredItem, asCopy);
        }

        protected virtual void RestoreItem(IStoredItem<TItem> backupStoredItem, bool asCopy)
        {
            if (backupStoredItem == null)
            {
                return;
            }

            // 1. Load the document, restore info in metadata and change its id back to remove version info
            bool isNew;
            var item = backupStoredItem.Load();
            // A copy gets a new Guid. An in-place restore reads the original id back from the
            // metadata as a Guid, so items must have Guid ids for an in-place restore.
            var id = asCopy ? Guid.NewGuid() : GetBackupItemId(item.MetadataValues).AsGuid;
            // The backup metadata is removed before saving, so the restored item does not look
            // like a backup.
            RemoveBackupMetadata(item.MetadataValues);

            // 2. Create / Update the item based on its id (guid)
            GetItems().GetOrCreateItem((Variant)id, out isNew).Save(item);
        }

        /// <summary>
        /// Gets the descriptor for the backup of the specified backup Id.
        /// </summary>
        protected override IStoredItemDescriptor GetBackupDescriptor(Variant id)
        {
            return BackupItemRepository.GetDescriptorById(id);
        }

        /// <summary>
        /// Determines whether the backup version limit has been exceeded for the item with the given id.
        /// </summary>
        /// <param name="id">The id to evaluate.</param>
        protected override bool HasExceededBackupVersionLimit(Variant id)
        {
            // The count is compared with the limit using ">", so exactly MaxVersionCount backups
            // are still within the limit.
            return GetBackedUpItemDescriptorsQuery(id).Count() > Configuration.MaxVersionCount;
        }

        /// <summary>
        /// Changes the keys of the backup item with the given name from the from Id to the To Id.
        /// </summary>
        protected override void ChangeKey(Variant id, string name, int currentVersion, int newVersion)
        {
            // 1. "Assume" backup versioned ids
            var fromId = CreateBackupId(id, name, currentVersion);
            // Both ids are rebuilt from name and version instead of being looked up. A backup
            // whose stored name differs from the name given here will not be matched.
            var toId = CreateBackupId(id, name, newVersion);

            // 2.  Change the key on the backup repository
            GetBackupItems().ChangeKey(fromId, toId);
        }

        /// <summary>
        /// Updates the backed up item version metadata to be the new version number.
        /// </summary>
        protected override void UpdateBackedUpItemVersionMetadata(Variant id, string name, int newVersion)
        {
            var backupId = CreateBackupId(id, name, newVersion);
            var descriptor = BackupItemRepository.GetDescriptorById(backupId);
            // This assumes a backup with the new version already exists, for example right after
            // ChangeKey. If it does not, descriptor is null and this line throws.
            descriptor.Metadata.SetValue(StorageMetadata.BackupVersionCount, (Variant)newVersion);
            BackupItemRepository.UpdateDescriptor(descriptor);
        }

        /// <summary>
        /// Deletes the backup item.
        /// </summary>
        protected override void DeleteBackupItem(Variant id, string name, int version)
        {
            // 1. "Assume" backup versioned id
            var versionedId = CreateBackupId(id, name, version);
            // The id is rebuilt here as well, so this deletes only the backup that matches this
            // name and version exactly.
            GetBackupItems().Delete(versionedId);
        }

        protected override IEnumerable<IMetadata> GetBackedUpItemMetadata(Variant id)
        {
            return GetBackedUpItemDescriptorsQuery(id).Select(desc => desc.Metadata);
        }
    }
}
