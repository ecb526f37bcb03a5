using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Gibraltar.Agent;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// This abstract class is used to Backup or Restore items based on their ids.
    /// It is strongly influenced by Ravendb's convention of back up keys from restored ids and vice versa.
    /// </summary>
    /// <typeparam name="TDescriptor">Type of dataPackage to backup and restore</typeparam>
    /// <typeparam name="TId">Id type used to do backup and lookup items</typeparam>
    /// <typeparam name="TValue">Type</typeparam>
    public abstract partial class BackupServiceBase<TDescriptor, TId, TValue> : IBackupService<TDescriptor, TId>, IIdentifiable<Variant>, ICancellable
        where TDescriptor : IDescriptor<TId>
        where TId : IComparable<TId>, IEquatable<TId>
    {
        private readonly INameSuggestor _nameSuggestor = new NameSuggestor();

        protected bool UseCachedBackupData;
        protected bool UseCachedRestoreData;

        /// <summary>
        /// Constructor to pass in id to handle renaming backup keys
        /// </summary>
        /// <param name="id"></param>
        protected BackupServiceBase(Variant id)
        {
            Results = new ObservableCollection<ServiceResult<TId, object>>();
            Results.CollectionChanged +=
                (s, e) =>
                    {
                        // Reset is skipped so the Clear() at the start of Backup and Restore does
                        // not raise ResultsAvailable; every Add still does, once per item result.
                        if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                        {
                            ResultsAvailable?.Invoke(this, new EventArgs());
                        }
                    };

            Id = id;
        }

        /// <summary>
        /// Getter which returns whether to cancel or not
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Value which indicates the starting version number default is 1.
        /// </summary>
        public virtual int StartingVersionNumber => 1;

        /// <summary>
        /// Backup Service Configuration
        /// </summary>
        public IBackupServiceConfiguration Configuration { get; set; }

        /// <summary>
        /// Backup method
        /// </summary>
        /// <param name="ids">List of ids to backup and write to file</param>
        /// <param name="cancellationToken">Cancellation token</param>
        public virtual void Backup(IEnumerable<TId> ids, CancellationToken cancellationToken)
        {
            Cancel = false; //Reset cancel so that this backup isn't immediately aborted
            Results.Clear();

            //	BatchController prevents more then one Item from being read from a Document at a time
            using (CheckBatching(true))
            {
                // During backup, restore-side data is cached and then cleared when the batch ends,
                // even if an id throws or the backup is cancelled.
                UseCachedRestoreData = true;
                using (new DisposableAction(() =>
                {
                    ResetCachedRestoreData();
                    UseCachedRestoreData = false;
                }))
                {
                    var idsAsList = ids.ToList();
                    foreach (var id in idsAsList)
                    {
                        try
                        {
                            // Checked before each item, so an id already started always completes.
                            // Only the first id not yet processed gets a BackupCancel result; the
                            // rest get no result at all.
                            if (Cancel || cancellationToken.IsCancellationRequested)
                            {
                                Results.Add(new ServiceResult<TId, object>(id, ServiceAction.BackupCancel, new Result<object>.Failure("Backup was cancelled.")));
                                return;
                            }

                            // Versioning only runs after Backup(id) returns, so a backup that
                            // throws never triggers a trim.
                            Backup(id);

                            //handle versioning if backup was successful and skip versioning check if configured to do so
                            if (!Configuration.SkipVersioningCheck && HasExceededBackupVersionLimit(id))
                            {
                                HandleBackupVersionCountExceededLimit(id);
                            }

                            Results.Add(new ServiceResult<TId, object>(id, ServiceAction.Backup, new Result<object>.Success("Backup was successful.")));
                        }
                        catch (Exception e)
                        {
                            var name = GetItemName(id);
                            Log.Warning(e, "BackupServiceBase", "Backup(ids)", "Unable to backup item with id of [{0}] and name of [{1}] with the following error: {2}", id, name, e.Message);
                            Results.Add(new ServiceResult<TId, object>(id, name, ServiceAction.Incomplete, new Result<object>.Failure(e)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restore method
        /// </summary>
        /// <param name="ids">List of ids to restore</param>
        public virtual void Restore(IEnumerable<TId> ids)
        {
            Cancel = false;
            Results.Clear();

            //	BatchController prevents more then one Item from being read from a Document at a time
            using (CheckBatching(false))
            {
                // Backup-side data is always cached during restore. Restore-side data is cached
                // only when CacheOnRestore is set, and both flags are cleared at the end.
                UseCachedBackupData = true;
                if (Configuration.CacheOnRestore)
                {
                    UseCachedRestoreData = true;
                }
                using (new DisposableAction(() =>
                {
                    ResetCachedBackupData();
                    UseCachedBackupData = false;
                    UseCachedRestoreData = false;
                }))
                {
                    ids.ToList().ForEach(id =>
                    {
                        try
                        {
                            // A cancel stops only the current item. Because this is a lambda,
                            // return moves on to the next id, so every remaining id is recorded as
                            // RestoreCancel.
                            if (Cancel)
                            {
                                Results.Add(new ServiceResult<TId, object>(id, ServiceAction.RestoreCancel, new Result<object>.Failure("Restore process was cancelled.")));
                                return;
                            }

                            //	Prompt whether duplicates should be created or not
                            var confirmation = ConfirmRestore(id);

                            switch (confirmation.Action)
                            {
                                case ServiceAction.RestoreCancel:
                                    Results.Add(new ServiceResult<TId, object>(id, ServiceAction.RestoreCancel, new Result<object>.Failure("Restore was cancelled.")));
                                    break;
                                case ServiceAction.RestoreBlocked:
                                    Results.Add(new ServiceResult<TId, object>(id, ServiceAction.RestoreBlocked, new Result<object>.Failure(string.Format("Open by {0}", confirmation.LockedBy))));
                                    break;
                                case ServiceAction.RestoreSkip:
                                    Results.Add(new ServiceResult<TId, object>(id, ServiceAction.RestoreSkip, new Result<object>.Success("Restore was skipped.")));
                                    break;
                                // This covers Restore, RestoreCopy and any other action not
                                // handled above; only RestoreCopy restores under a new id.
                                default:
                                    //	When prompt is not needed or already handled in the method above, continue with restore
                                    var isRestoringCopy = confirmation.Action == ServiceAction.RestoreCopy;
                                    Restore(id, isRestoringCopy);
                                    Results.Add(new ServiceResult<TId, object>(id, confirmation.Action, new Result<object>.Success("Restore was successful.")));
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            var name = "";
                            try
                            {
                                name = GetBackupItemName(id);
                            }
                            catch
                            {
                                // ignored
                            }
                            Exception resultException = e;
                            // An empty name means the backup descriptor could not be read. The
                            // original exception is replaced with a FileNotFoundException, so its
                            // message is not reported.
                            if (string.IsNullOrEmpty(name))
                            {
                                const string exceptionMessage = "Error finding files: the most common cause is loss of connection to the network.";
                                resultException = new System.IO.FileNotFoundException(exceptionMessage);
                                Results.Add(new ServiceResult<TId, object>(id, name, ServiceAction.Incomplete, new Result<object>.Failure(resultException)));
                                return;
                            }

                            Results.Add(new ServiceResult<TId, object>(id, name, ServiceAction.Incomplete, new Result<object>.Failure(resultException)));
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Innovative way to allow users to handle failed or duplicate restores right then and there when processing a list of ids
        /// </summary>
        public ObservableCollection<ServiceResult<TId, object>> Results { get; private set; }

        /// <summary>
        /// Filter for duplicate restored backup items in the event that more than one version exists in a backup
        /// </summary>
        public IRestoreFilter<TDescriptor, TId> RestoreFilter { get; set; }

        /// <summary>
        /// Checking whether the process can handle more then one item from the same document at a time
        /// </summary>
        /// <param name="isBackupOrRestore">true if backing up, otherwise restoring</param>
        /// <returns></returns>
        public virtual BatchController CheckBatching(bool isBackupOrRestore)
        {
            // The base creates no batching; the flag is true for backup and false for restore.
            return new BatchController(null);
        }

        /// <summary>
        /// Prompt user to confirm restore if ids results in duplicate item ids
        /// </summary>
        /// <param name="id">Id of the restoring obsolete backup</param>
        protected virtual RestoreEventArgs<TId> ConfirmRestore(TId id)
        {
            var backupDescriptor = GetBackupDescriptor(id);
            // A null backup descriptor throws here. That lands in Restore's catch as an Incomplete
            // result, not a skip.
            if (!IsRestoringDuplicate(backupDescriptor))
            {
                //	If backup is not a dup, nothing to prompt for...
                return new RestoreEventArgs<TId>(id) { Action = ServiceAction.Restore };
            }

            //	Action is set here to allow the logic used by the Duplicating event handler to override the prompt
            //	and defer to the actions results and keep the same behavior as before but not spanking the user for it...
            if (DuplicatingRestore == null)
            {
                return new RestoreEventArgs<TId>(id)
                {
                    Action = Configuration.DefaultRestoreAction
                };
            }

            // When several items share the backed-up id, only the first one found supplies the
            // name shown to the listener.
            var dupID = ItemIdQuery(backupDescriptor).FirstOrDefault();
            var itemName = GetItemName(dupID);
            var args = new RestoreEventArgs<TId>(id)
            {
                Action = Configuration.DefaultRestoreAction,
                ItemName = itemName,
                ItemType = Id.AsString
            };

            //	Give whoever is listening the opportunity to handle the prompt and inspect the args to continue with restore!
            DuplicatingRestore(this, args);
            return args;
        }

        protected static string GetNameMetadata(IMetadata metadata)
        {
            return metadata.HasValue(Core.Metadata.StandardMetadataTypes.Name) ? metadata.GetMetadataValue(Core.Metadata.StandardMetadataTypes.Name).Value.AsString : string.Empty;
        }

        protected virtual string GetItemName(TId id)
        {
            try
            {
                // Lookup failures are logged and turned into an empty name, so naming never stops
                // a backup or restore.
                var item = id == null ? default(TDescriptor) : GetDescriptor(id);
                return item != null ? GetNameMetadata(item.Metadata) : string.Empty;
            }
            catch (Exception e)
            {
                Log.Warning(e, "BackupServiceBase", "GetItemName(id)", "The following error occurred retrieving item name from id [{0}]: {1}", id != null ? id.ToString() : "<Unknown>", e.Message);
                return string.Empty;
            }
        }

        protected virtual string GetBackupItemName(TId id)
        {
            // Unlike GetItemName, this one lets exceptions propagate; Restore's catch relies on
            // the empty result or the exception to detect a missing backup.
            var descriptor = id == null ? default(TDescriptor) : GetBackupDescriptor(id);
            return descriptor != null ? GetNameMetadata(descriptor.Metadata) : string.Empty;
        }

        /// <summary>
        /// Event handler for when the process is about to restore a backup but it is found to conflict with an existing id already in the system
        /// </summary>
        public event EventHandler<RestoreEventArgs<TId>> DuplicatingRestore;

        protected void OnDuplicatingRestore(object sender, RestoreEventArgs<TId> args)
        {
            DuplicatingRestore?.Invoke(sender, args);
        }

        /// <summary>
        /// Event handler for when the process has results available
        /// </summary>
        public event EventHandler<EventArgs> ResultsAvailable;

        /// <summary>
        /// Getter which returns boolean indicating whether a backup is a duplicate or not
        /// </summary>
        /// <param name="backupDescriptor">Backup descriptor</param>
        /// <returns>True if restoring backup will create a dup, otherwise false</returns>
        protected virtual bool IsRestoringDuplicate(TDescriptor backupDescriptor)
        {
            // A null descriptor throws rather than returning false.
            return backupDescriptor != null ? ItemIdQuery(backupDescriptor).Count() > 0 : throw new ArgumentOutOfRangeException("backupDescriptor", "No matching backup id found in backup repository.");
        }

        /// <summary>
        /// Getter which returns query to be used in determining whether or not duplicate is being restored
        /// </summary>
        /// <param name="backupDescriptor">Backup item descriptor</param>
        /// <returns>True if query yields results otherwise false</returns>
        protected virtual IEnumerable<TId> ItemIdQuery(TDescriptor backupDescriptor)
        {
            var itemId = GetBackedUpItemId(backupDescriptor.Metadata);
            // A missing BackupId yields Variant.Empty rather than null, so this check only helps
            // when an override returns null.
            if (itemId == null)
            {
                return Enumerable.Empty<TId>();
            }

            // Equals compares the ids' values; Variant has no == of its own, so == would compare
            // instances.
            return Descriptors.Where(d => GetBackedUpItemId(d.Metadata).Equals(itemId)).Select(d => d.Id);
        }

        /// <summary>
        /// Add suggested name metadata value based on preset Names available to be suggested
        /// </summary>
        /// <param name="metadataValues">Metadata to add suggested name value</param>
        /// <param name="currentName">Current name</param>
        protected virtual void AddDuplicateNameMetadata(IItemProvider<MetadataKey, IMetadataValue> metadataValues, string currentName)
        {
            var createdNew = false;
            var data = metadataValues.GetOrCreateItem(StandardMetadataTypes.Name, out createdNew);
            data.Value = GetSuggestedNameMetadata(data, currentName);
        }

        private string GetSuggestedNameMetadata(IMetadataValue data, string currentName)
        {
            // The names of all live descriptors are added to the current name, with duplicates
            // dropped, so that the suggestion avoids every existing name. Items without a name add
            // an empty string once.
            var names = new List<string> { currentName };
            Descriptors.ForEach(
                desc =>
                    {
                        currentName = desc.Metadata.HasValue(StandardMetadataTypes.Name) ? desc.Metadata.GetMetadataValue(StandardMetadataTypes.Name).Value.AsString : string.Empty;
                        if (!names.Contains(currentName))
                        {
                            names.Add(currentName);
                        }
                    });
            _nameSuggestor.Names = names;

            return _nameSuggestor.GetSuggestion(data.Value.AsString);
        }

        protected virtual TDescriptor GetDescriptor(TId id)
        {
            // SingleOrDefault throws if two descriptors share the id; GetItemName turns that into
            // an empty name.
            return Descriptors.SingleOrDefault(d => d.Id.Equals(id));
        }

        private IEnumerable<TDescriptor> _needsBackingUp;
        private List<TDescriptor> _backupDescriptors;
        private List<TDescriptor> _descriptors;

        private bool _useGlobalCache;
        public bool UseGlobalCache
        {
            get { return _useGlobalCache; }
            set
            {
                _useGlobalCache = value;
                // Turning the cache off drops every cached list and map, so the next read rebuilds
                // it from storage. While it is off, each property read queries storage again.
                if (!value)
                {
                    //	These are cached when value is true so need cleared when false
                    _needsBackingUp = null;
                    _backupDescriptors = null;
                    _descriptors = null;
                    _descriptorToBackupDescriptors = null;
                    _backupDescriptorsToDescriptors = null;
                }
            }
        }


        protected List<TDescriptor> BackupDescriptors
        {
            get
            {
                // Even when caching is off, the result is still stored in the field, so turning
                // caching back on reuses the last value loaded.
                var backupDescriptors = UseGlobalCache ? _backupDescriptors : null;
                if (backupDescriptors == null)
                {
                    backupDescriptors = _backupDescriptors = GetBackupDescriptors().ToList();
                }
                return backupDescriptors;
            }
        }
        protected List<TDescriptor> Descriptors
        {
            get
            {
                var descriptors = UseGlobalCache ? _descriptors : null;
                if (descriptors == null)
                {
                    descriptors = _descriptors = GetDescriptors().ToList();
                }
                return descriptors;
            }
        }

        protected class DescriptorToBackupDescriptors
        {
            public DescriptorToBackupDescriptors(TDescriptor descriptor, IOrderedEnumerable<TDescriptor> backupDescriptors)
            {
                Descriptor = descriptor;
                BackupDescriptors = backupDescriptors;
            }
            public TDescriptor Descriptor { get; private set; }
            public IOrderedEnumerable<TDescriptor> BackupDescriptors { get; set; }
        }

        private Dictionary<Variant, DescriptorToBackupDescriptors> _descriptorToBackupDescriptors;
        protected Dictionary<Variant, DescriptorToBackupDescriptors> DescriptorsToBackupDescriptors
        {
            get
            {
                var descriptorsToBackupDescriptors = UseGlobalCache ? _descriptorToBackupDescriptors : null;
                if (descriptorsToBackupDescriptors == null)
                {
                    // Each live item is paired with its backups sorted by version number,
                    // ascending, so Last() is the newest version. The key is the item's own
                    // BackupId metadata, and ToDictionary throws if two items share it.
                    descriptorsToBackupDescriptors = _descriptorToBackupDescriptors = Descriptors.GroupJoin(BackupDescriptors, DescriptorToJoinObject, BackupDescriptorToJoinObject,
                        (d, bRes) => new DescriptorToBackupDescriptors(d, bRes.ToList().OrderBy(b => GetBackedUpItemVersionCount(b.Metadata))), JoinComparer).ToList().ToDictionary(x => x.Descriptor.Metadata.GetValue(StorageMetadata.BackupId));
                }
                return descriptorsToBackupDescriptors;
            }
        }

        private Dictionary<Variant, DescriptorToBackupDescriptors> _backupDescriptorsToDescriptors;
        protected Dictionary<Variant, DescriptorToBackupDescriptors> BackupDescriptorsToDescriptors
        {
            get
            {
                var backupDescriptorsToDescriptors = UseGlobalCache ? _backupDescriptorsToDescriptors : null;
                if (backupDescriptorsToDescriptors == null)
                {
                    // Keyed by the BackupId of each group's first backup. An item with no live
                    // match gets a null Descriptor.
                    backupDescriptorsToDescriptors = _backupDescriptorsToDescriptors = AvailableForRestoreOrderedGrouped.GroupJoin(Descriptors,
                        bRes => BackupDescriptorToJoinObject(bRes.First()), DescriptorToJoinObject,
                        (bRes, d) => new DescriptorToBackupDescriptors(d.FirstOrDefault(), bRes), JoinComparer).ToList().ToDictionary(x => GetBackedUpItemId(x.BackupDescriptors.First().Metadata));
                }
                return backupDescriptorsToDescriptors;
            }
        }
        /// <summary>
        /// A live item joins its backups by the BackupId in its own metadata.
        /// </summary>
        protected virtual Variant DescriptorToJoinObject(TDescriptor d)
        {
            return GetBackedUpItemId(d.Metadata);
        }
        protected virtual Variant BackupDescriptorToJoinObject(TDescriptor b)
        {
            return GetBackedUpItemId(b.Metadata);
        }
        protected virtual IEqualityComparer<Variant> JoinComparer => null;

        private void RefreshBackupDescriptors(TId id)
        {
            var idAdj = IdToVariant(id);
            var decTo = DescriptorsToBackupDescriptors[idAdj];
            var desc = decTo.Descriptor;
            // A null JoinComparer falls back to Variant.Equals, as the GroupJoin above does.
            DescriptorsToBackupDescriptors[idAdj] = new DescriptorToBackupDescriptors(desc, GetBackupDescriptors().Where(b => JoinComparer == null ? DescriptorToJoinObject(desc).Equals(BackupDescriptorToJoinObject(b)) : JoinComparer.Equals(DescriptorToJoinObject(desc), BackupDescriptorToJoinObject(b))).OrderBy(b => GetBackedUpItemVersionCount(b.Metadata)));
        }
        private void RefreshBackupDescriptorsRemove(TId id, int version)
        {
            var idAdj = IdToVariant(id);
            var descTo = DescriptorsToBackupDescriptors[idAdj];
            // Every backup in descTo already belongs to this item, so the version alone picks the
            // deleted one. When nothing matches, descBackToDel is null and Remove leaves the list
            // unchanged.
            var descBackToDel = descTo.BackupDescriptors.FirstOrDefault(desc1 => GetBackedUpItemVersionCount(desc1.Metadata) == version);
            var ls = descTo.BackupDescriptors.ToList();
            ls.Remove(descBackToDel);
            descTo.BackupDescriptors = ls.OrderBy(b => GetBackedUpItemVersionCount(b.Metadata));
        }

        /// <summary>
        /// Creates an Id of backup items using version if configured to do so
        /// </summary>
        /// <param name="innerId">Key base of the item to backup</param>
        /// <param name="name">Name of the item to backup</param>
        /// <param name="version">Version of the backed up item</param>
        protected TId CreateBackupId(TId innerId, string name, int version)
        {
            //	Pretend the entry doesn't exist when not using version...
            return !Configuration.UseVersionedId ? CreateNonVersionedItemId(innerId, name) : CreateItemBackupId(innerId, name, version);
        }

        /// <summary>
        /// Compares whether two versions are similar (or ignore when not using versioning)
        /// </summary>
        /// <param name="version1">Version to compare</param>
        /// <param name="version2">Version to compare agains</param>
        /// <returns>True if versions are considered equal or not using versioning, false otherwise</returns>
        protected bool CompareVersion(int version1, int version2)
        {
            // Any two versions count as equal when versioning is off, so callers matching on
            // version then match every backup of the item.
            return !Configuration.UseVersionedId || version1 == version2;
        }

        /// <summary>
        /// Handle versioning being exceeded
        /// </summary>
        /// <param name="id">Id of the backup item exceeding version limit</param>
        protected virtual void HandleBackupVersionCountExceededLimit(TId id)
        {
            var metadataList = GetBackedUpItemMetadata(id);

            //	First remove the old items that push the total version count over the edge...
            //	NOTE: Necessary because rename and changing version number of items after deleting could cause
            //	NOTE: problems if this used the same metadata set as rename goes through - rename modifies the set
            //	NOTE: from where it started and can cause havoc - this prevents it...
            var currenVersionCount = metadataList.Count();
            // A second counter is used because metadataList is not a list and could be enumerated
            // again. Deletion walks the versions in the order returned and stops as soon as the
            // count is at or below MaxVersionCount. Example: 7 versions with a max of 5 deletes
            // the first two visited and skips the rest.
            metadataList.ToList()
                        .ForEach(metadata =>
                        {
                            if (currenVersionCount <= Configuration.MaxVersionCount)
                            {
                                return;
                            }

                            var backupVersion = -1;
                            try
                            {
                                backupVersion = GetBackedUpItemVersionCount(metadata);
                                DeleteBackupItem(id, GetNameMetadata(metadata), backupVersion);
                                --currenVersionCount;
                                RefreshBackupDescriptorsRemove(id, backupVersion);
                            }
                            catch (Exception e)
                            {
                                // Any failed delete aborts the whole trim; the per-id catch in
                                // Backup(ids) records it as Incomplete.
                                throw new InvalidOperationException(
                                    "Unable to delete backup item [{0}] of version [{1}] in handling version count exceeding max limit with the following error: {2}".FormatWith(id, backupVersion, e.Message), e);
                            }
                        });

            //	Second - Reloop the metadata since these items may have changed position with some deletes...
            var versionCounter = StartingVersionNumber;
            // Metadata is loaded again after the deletes, and survivors are renumbered from
            // StartingVersionNumber with no gaps. With the default of 1, versions 3..7 become
            // 1..5. ChangeKey must come before the metadata update because the update locates the
            // item by its new version.
            metadataList = GetBackedUpItemMetadata(id);
            metadataList.ToList()
                        .ForEach(
                            metadata =>
                            {
                                var fromVersion = -1;
                                var toVersion = -1;
                                try
                                {
                                    fromVersion = GetBackedUpItemVersionCount(metadata);
                                    toVersion = versionCounter++;
                                    var name = GetNameMetadata(metadata);
                                    ChangeKey(id, name, fromVersion, toVersion);
                                    //	RavenDb Hack: Nothing sets the version count in the Metadata of rename except the current value
                                    //	Since I wanted to keep it somewhat generic I added a method to update the metadata value directly
                                    //	since I know how these backups are preserved and backup id and backup count value is stored...
                                    UpdateBackedUpItemVersionMetadata(id, name, toVersion);
                                }
                                catch (Exception e)
                                {
                                    throw new InvalidOperationException(
                                        "Unable to reassign backup item [{0}] of version [{1}] with a new version of [{2}] in handling version count exceeding max limit with the following error: {3}".FormatWith(id, fromVersion, toVersion, e.Message), e);
                                }
                            });
        }

        /// <summary>
        /// Get backup item versions
        /// </summary>
        /// <param name="metadata">Metadata from which to retrieve BackupVersionCount value (defaults to one if set to 0)</param>
        /// <returns>BackupVersionCount value or StartingVersionNumber if null</returns>
        protected virtual int GetBackupItemVersion(IMetadata metadata)
        {
            // The next version is one past the stored count. Metadata with no count gives -1 + 1 =
            // 0, not StartingVersionNumber.
            return metadata != null ? GetBackedUpItemVersionCount(metadata) + 1 : StartingVersionNumber;
        }

        /// <summary>
        /// Get backup item version count
        /// </summary>
        /// <param name="metadata">Metadata, which should contain BackupVersionCount value</param>
        /// <returns>Version count or -1 if metadata is null or there is no BackupVersionCount value</returns>
        protected virtual int GetBackedUpItemVersionCount(IMetadata metadata)
        {
            // Returns -1 when the metadata has no count, so such backups sort before all numbered
            // versions.
            return metadata == null || !metadata.HasValue(StorageMetadata.BackupVersionCount) ? -1 : metadata.GetValue(StorageMetadata.BackupVersionCount).AsInt32;
        }

        /// <summary>
        /// Get backup item id
        /// </summary>
        /// <param name="metadata">Metadata, which should contain BackupId value</param>
        /// <returns>BackupId or Variant.Empty if metadata is null or there is no BackupId value</returns>
        protected virtual Variant GetBackedUpItemId(IMetadata metadata)
        {
            return metadata == null || !metadata.HasValue(StorageMetadata.BackupId) ? Variant.Empty : metadata.GetValue(StorageMetadata.BackupId);
        }

        /// <summary>
        /// Getter which returns list of ids to process and backup
        /// </summary>
        public virtual IEnumerable<TDescriptor> NeedsBackingUp
        {
            get
            {
                if (!UseGlobalCache || _needsBackingUp == null)
                {
                    // With no backups at all, every item needs backing up and the join is skipped.
                    // This result is also cached only when UseGlobalCache is on.
                    if (BackupDescriptors.Count() == 0)
                    {
                        _needsBackingUp = Descriptors;
                    }
                    else
                    {
                        //	Needs Backup: no backup exists yet or Last Saved DateTime is > Last Backup DateTime
                        _needsBackingUp =
                            DescriptorsToBackupDescriptors.Values
                                .Where(result => !result.BackupDescriptors.Any() ||
                                                 result.Descriptor.Metadata.HasValue(StorageMetadata.SavedLast) && HasBeenSavedSinceLastBackup(result.Descriptor.Metadata, result.BackupDescriptors.Last().Metadata))
                                .Select(result => result.Descriptor)
                                .Distinct()
                                .ToList();
                    }
                }
                return _needsBackingUp;
            }
        }

        /// <summary>
        /// Getter which returns list of all available items to be backed up
        /// </summary>
        public IEnumerable<TDescriptor> AvailableForBackup => Descriptors;

        /// <summary>
        /// Getter which returns a list of all available backup data for restore (results are ordered with newest version first)
        /// </summary>
        public IEnumerable<TDescriptor> AvailableForRestore
        {
            get
            {
                var descriptors = BackupDescriptors;
                return RestoreFilter != null ? RestoreFilter.Filter(descriptors) : descriptors;
            }
        }

        /// <summary>
        /// Getter which is used to preload the Id field from the metadata which is required to do an item exist check
        /// </summary>
        public IEnumerable<IOrderedEnumerable<TDescriptor>> AvailableForRestoreOrderedGrouped
        {
            get
            {
                var descriptors = BackupDescriptors;
                return descriptors.Select(desc => GetBackedUpItemId(desc.Metadata)).Distinct().GroupJoin(descriptors,
                     i => i, b => GetBackedUpItemId(b.Metadata), (i, bRes) => bRes.OrderBy(b => GetBackedUpItemVersionCount(b.Metadata)));
            }
        }

        /// <summary>
        /// Getter which returns query to get descriptors from an id
        /// </summary>
        /// <param name="id">Id to retrieve query of available backup items to restore</param>
        protected virtual IOrderedEnumerable<TDescriptor> GetBackedUpItemDescriptorsQuery(TId id)
        {
            DescriptorToBackupDescriptors result;
            // An unknown id gives an empty ordered sequence instead of throwing.
            return DescriptorsToBackupDescriptors.TryGetValue(IdToVariant(id), out result) ? result.BackupDescriptors : Enumerable.Empty<TDescriptor>().OrderBy(x => x);
        }

        /// <summary>
        /// Determine if an item has been saved since a backup was last performed
        /// </summary>
        /// <param name="itemMetadata">Current item metadata</param>
        /// <param name="backedupItemMetadata">Metadata of an item already backed up</param>
        protected virtual bool HasBeenSavedSinceLastBackup(IMetadata itemMetadata, IMetadata backedupItemMetadata)
        {
            var backedupItemLastSaved = backedupItemMetadata.GetValueOrDefault(StorageMetadata.SavedLast, null);
            var currentItemLastSaved = itemMetadata.GetValueOrDefault(StorageMetadata.SavedLast, null);

            // A missing backup save time becomes MinValue and a missing current save time becomes
            // MaxValue, so either gap compares as saved since the last backup.
            var lastBacked = backedupItemLastSaved != null ? backedupItemLastSaved.AsDateTime : DateTime.MinValue;
            var lastSaved = currentItemLastSaved != null ? currentItemLastSaved.AsDateTime : DateTime.MaxValue;
            return lastBacked < lastSaved;
        }

        /// <summary>
        /// Creates an Id of backup items (unique one when ids should be unique)
        /// </summary>
        /// <param name="innerId">Key base of the item to backup</param>
        /// <param name="name">Name of the item to backup</param>
        protected abstract TId CreateNonVersionedItemId(TId innerId, string name);

        /// <summary>
        /// Creates an Id of backup items
        /// </summary>
        /// <param name="innerId">Key base of the item to backup</param>
        /// <param name="name">Name of the item to backup</param>
        /// <param name="version">Version of the backed up item</param>
        protected abstract TId CreateItemBackupId(TId innerId, string name, int version);

        /// <summary>
        /// Get backup item id
        /// </summary>
        /// <param name="metadataValues">Metadata, which should contain BackupId value</param>
        /// <returns>BackupId or null if there is no BackupId value</returns>
        protected virtual Variant GetBackupItemId(IItemProvider<MetadataKey, IMetadataValue> metadataValues)
        {
            // Unlike GetBackedUpItemId, this returns null, not Variant.Empty, when BackupId is
            // absent.
            return !metadataValues.HasItem(StorageMetadata.BackupId) ? null : metadataValues.GetItem(StorageMetadata.BackupId).Value;
        }

        /// <summary>
        /// Add backup metadata value based on id and version
        /// </summary>
        /// <param name="metadataValues">Metadata to add backup id and version values</param>
        /// <param name="id">Key base of the item to backup</param>
        /// <param name="version">Version of the backed up item</param>
        protected virtual void AddBackupMetadata(IItemProvider<MetadataKey, IMetadataValue> metadataValues, Variant id, int version)
        {
            bool createdNew;
            metadataValues.GetOrCreateItem(StorageMetadata.BackupId, out createdNew).Value = id;
            metadataValues.GetOrCreateItem(StorageMetadata.BackupVersionCount, out createdNew).Value = version;
        }

        /// <summary>
        /// Removes backup metadata for any item with emebdded backup metadata
        /// </summary>
        /// <param name="metadataValues">Metadata to remove id and version values</param>
        protected virtual void RemoveBackupMetadata(IItemProvider<MetadataKey, IMetadataValue> metadataValues)
        {
            metadataValues.Delete(StorageMetadata.BackupId);
            metadataValues.Delete(StorageMetadata.BackupVersionCount);
            metadataValues.Delete(StorageMetadata.BackupSavedLast);
            metadataValues.Delete(StorageMetadata.BackupSavedCount);
        }

        /// <summary>
        /// Getter which returns the Id backing the backup
        /// </summary>
        public Variant Id { get; private set; }

        /// <summary>
        /// This method is used to backup any data
        /// </summary>
        /// <param name="id">Id of data object to backup</param>
        protected abstract void Backup(TId id);
        /// <summary>
        /// Getter which returns a backup descriptor
        /// </summary>
        /// <param name="id">Id of backup descriptor to retrieve</param>
        protected abstract TDescriptor GetBackupDescriptor(TId id);
        /// <summary>
        /// This method is used to restore the backup data
        /// </summary>
        /// <param name="id">Id of data object from backup to restore</param>
        /// <param name="asCopy">True if restoring copy otherwise false to restore without changing the id</param>
        protected abstract void Restore(TId id, bool asCopy);

        /// <summary>
        /// Check if the version count exceeds the max version count most be implemented for the process to do versioning of backup items
        /// </summary>
        /// <returns>true if the versions of a particular item exceeds the max version allowed count, false otherwise</returns>
        protected abstract bool HasExceededBackupVersionLimit(TId id);

        /// <summary>
        /// Change a backup item key from one to another
        /// </summary>
        /// <param name="id">Base id of the item to change key</param>
        /// <param name="name">Name of the item to change key</param>
        /// <param name="currentVersion">Current version of the backup item</param>
        /// <param name="newVersion">New version of the backup item</param>
        protected abstract void ChangeKey(TId id, string name, int currentVersion, int newVersion);

        /// <summary>
        /// Updates backup item metadata with new version count
        /// </summary>
        /// <param name="id">Base id of the item to update its metadata</param>
        /// <param name="name">Name of the item to update its metadata</param>
        /// <param name="newVersion">New version of the backup item</param>
        protected abstract void UpdateBackedUpItemVersionMetadata(TId id, string name, int newVersion);

        /// <summary>
        /// Deletes a backup item of the given version
        /// </summary>
        /// <param name="id">Base id of the item to delete</param>
        /// <param name="name">Name of the item to delete</param>
        /// <param name="version">Version of the backup item to delete</param>
        protected abstract void DeleteBackupItem(TId id, string name, int version);

        /// <summary>
        /// Getter which returns the metadata of the backed up versions of an item
        /// </summary>
        /// <param name="id">Base id of the backed up item</param>
        /// <returns>Metadata of the backed up versions</returns>
        protected abstract IEnumerable<IMetadata> GetBackedUpItemMetadata(TId id);

        /// <summary>
        /// Returns the id from the Id metadata item as a Variant
        /// </summary>
        protected abstract Variant IdToVariant(TId id);
        /// <summary>
        /// Getter which returns all descriptor items
        /// </summary>
        protected abstract IEnumerable<TDescriptor> GetDescriptors();

        /// <summary>
        /// Getter which returns list of descriptors to where the Id matches a restored key
        /// </summary>
        protected abstract IEnumerable<TDescriptor> GetBackupDescriptors();

        /// <summary>
        /// Resets cached backup data
        /// </summary>
        protected abstract void ResetCachedBackupData();

        /// <summary>
        /// Resets cached restore data
        /// </summary>
        protected abstract void ResetCachedRestoreData();
    }
}
