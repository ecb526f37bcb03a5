using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Sollavo.Core;
using Sollavo.Core.Extensions;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// Sets up a backup service from a configuration string.
    /// </summary>
    public interface IBackupServiceBuilder
    {
        /// <summary>
        /// Builds this instance.
        /// </summary>
        void Build(string configuration);
    }

    /// <summary>
    /// Settings for a backup service. In the client formset service, a MaxVersionCount of zero or
    /// less turns off backup completely.
    /// </summary>
    public interface IBackupServiceConfiguration
    {
        /// <summary>
        /// Gets the max version count.
        /// </summary>
        /// <value>
        /// The max version count.
        /// </value>
        int MaxVersionCount { get; }

        /// <summary>
        /// Gets or sets the default restore action.
        /// </summary>
        /// <value>
        /// The default restore action.
        /// </value>
        ServiceAction DefaultRestoreAction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use versioned id].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use versioned id]; otherwise, <c>false</c>.
        /// </value>
        bool UseVersionedId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [skip versioning check].
        /// </summary>
        /// <value>
        /// <c>true</c> if [skip versioning check]; otherwise, <c>false</c>.
        /// </value>
        bool SkipVersioningCheck { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [cache on backup].
        /// </summary>
        /// <value>
        /// <c>true</c> if [cache on backup]; otherwise, <c>false</c>.
        /// </value>
        bool CacheOnRestore { get; set; }
    }

    /// <summary>
    /// Versioned backup and restore over descriptors keyed by TId. Restores that would duplicate an
    /// existing item are raised through DuplicatingRestore, and outcomes are collected in Results.
    /// </summary>
    public interface IBackupService<TDescriptor, TId> : IIdentifiable<Variant>, ICancellable
            where TDescriptor : IDescriptor<TId>
            where TId : IComparable<TId>, IEquatable<TId>
    {
        /// <summary>
        /// Gets the user versioned start number.
        /// </summary>
        int StartingVersionNumber { get; }

        /// <summary>
        /// Gets the need backing up.
        /// </summary>
        IEnumerable<TDescriptor> NeedsBackingUp { get; }

        /// <summary>
        /// Gets the available for backup.
        /// </summary>
        IEnumerable<TDescriptor> AvailableForBackup { get; }

        /// <summary>
        /// Gets the available for restore.
        /// </summary>
        IEnumerable<TDescriptor> AvailableForRestore { get; }

        /// <summary>
        /// Gets the available for restore ordered grouped.
        /// </summary>
        IEnumerable<IOrderedEnumerable<TDescriptor>> AvailableForRestoreOrderedGrouped { get; }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        IBackupServiceConfiguration Configuration { get; set; }

        /// <summary>
        /// Backups the specified enumerable.
        /// </summary>
        void Backup(IEnumerable<TId> ids, CancellationToken cancellationToken);

        /// <summary>
        /// Restores the specified enumerable.
        /// </summary>
        void Restore(IEnumerable<TId> ids);

        /// <summary>
        /// Occurs when [duplicating restore].
        /// </summary>
        event EventHandler<RestoreEventArgs<TId>> DuplicatingRestore;

        /// <summary>
        /// Occurs when [results available].
        /// </summary>
        event EventHandler<EventArgs> ResultsAvailable;

        /// <summary>
        /// Gets the results.
        /// </summary>
        ObservableCollection<ServiceResult<TId, object>> Results { get; }

        /// <summary>
        /// Gets or sets the restore filter.
        /// </summary>
        IRestoreFilter<TDescriptor, TId> RestoreFilter { get; set; }

        /// <summary>
        /// Checks the batching.
        /// </summary>
        /// <returns></returns>
        BatchController CheckBatching(bool isBackupOrRestore);

        /// <summary>
        /// Gets or sets a value indicating whether [use global cache].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use global cache]; otherwise, <c>false</c>.
        /// </value>
        bool UseGlobalCache { get; set; }
    }

    public interface IRestoreFilter<TDescriptor, TId>
            where TDescriptor : IDescriptor<TId>
            where TId : IComparable<TId>, IEquatable<TId>
    {
        /// <summary>
        /// Filters the specified descriptors.
        /// </summary>
        IEnumerable<TDescriptor> Filter(IEnumerable<TDescriptor> descriptors);
    }

    /// <summary>
    /// The values are distinct powers of two, apart from Backup, which is zero, so they can be
    /// tested as bits; Backup cannot be detected by masking.
    /// </summary>
    public enum ServiceAction
    {
        /// <summary>
        /// The back up
        /// </summary>
        Backup = 0,
        /// <summary>
        /// The back up cancel
        /// </summary>
        BackupCancel = 2,
        /// <summary>
        /// The back up collate
        /// </summary>
        BackupCollate = 8,
        /// <summary>
        /// The restore
        /// </summary>
        Restore = 16,
        /// <summary>
        /// The restore blocked
        /// </summary>
        RestoreBlocked = 32,
        /// <summary>
        /// The restore cancel
        /// </summary>
        RestoreCancel = 64,
        /// <summary>
        /// The restore copy
        /// </summary>
        RestoreCopy = 128,
        /// <summary>
        /// The restore skip
        /// </summary>
        RestoreSkip = 256,
        /// <summary>
        /// The incomplete
        /// </summary>
        Incomplete = 512,
        None = 1024,
        RestoreWrongVersion = 2048,

        /// <summary>
        /// Restore all values in the backup database regardless of whether an existing destination value matches.
        /// </summary>
        RestoreAll = 4096
    }

    /// <typeparam name="TId">The type of the identifier.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    public interface IResult<TId, TValue>
        where TId : IComparable<TId>, IEquatable<TId>
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        TId Id { get; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        Result<TValue> Result { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }
    }
}
