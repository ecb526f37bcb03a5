using Sollavo.Core.Identity;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// Provides extension methods for <see cref="IBackupService{TDescriptor, TId}"/>.
    /// </summary>
    public static class IBackupServiceExtensions
    {
        /// <summary>
        /// Backs up the specified (or all) items with the default <see cref="CancellationToken.None"/>.
        /// </summary>
        /// <param name="backupService">The <see cref="IBackupService{TDescriptor,TId}"/> instance.</param>
        /// <param name="ids">The collection of ids to be backed up.</param>
        public static void Backup<TDescriptor, TId>(this IBackupService<TDescriptor, TId> backupService, IEnumerable<TId> ids)
            where TDescriptor : IDescriptor<TId>
            where TId : IComparable<TId>, IEquatable<TId>
        {
            // This check is needed because an extension method can be called on a null reference
            // without a NullReferenceException. The check turns that case into an
            // ArgumentNullException.
            if (backupService == null)
            {
                throw new ArgumentNullException(nameof(backupService), nameof(backupService) + " is null.");
            }

            // Passing CancellationToken.None means this backup cannot be cancelled.
            backupService.Backup(ids, CancellationToken.None);
        }
    }
}
