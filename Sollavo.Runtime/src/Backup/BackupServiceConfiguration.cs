using System;

namespace Sollavo.Runtime.Backup
{
    /// <summary>
    /// Provides the configuration settings for a backup service.
    /// </summary>
    public class BackupServiceConfiguration : IBackupServiceConfiguration
    {
        /// <summary>
        /// The default extension for backup containers.
        /// </summary>
        public static string DefaultExtension = "zip";

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupServiceConfiguration" /> class.
        /// </summary>
        /// <param name="maxVersionCount">The maximum number of version to retain for each item (1 by default).</param>
        public BackupServiceConfiguration(int maxVersionCount)
        {
            // UseVersionedId must be set before MaxVersionCount. The MaxVersionCount setter
            // rejects values above 1 while versioning is off, and versioning starts out false.
            UseVersionedId = true;
            MaxVersionCount = maxVersionCount;
            DefaultRestoreAction = ServiceAction.RestoreCancel;
        }

        /// <summary>
        /// The backing field for <see cref="MaxVersionCount"/>.
        /// </summary>
        private int _maxVersionCount;

        /// <summary>
        /// Gets or sets the maximum number of version to retain for each item (1 by default).
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException"><see cref="MaxVersionCount"/> cannont be greater than 1 if <see cref="UseVersionedId"/> is set to <c>false</c>.</exception>
        public int MaxVersionCount
        {
            get => _maxVersionCount;
            set
            {
                // This check and the one in UseVersionedId keep one rule in both directions: more
                // than one version needs versioned ids. For example, setting MaxVersionCount to 3
                // after versioning is turned off throws.
                if (!UseVersionedId && value > 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(MaxVersionCount) + " cannont be greater than 1 if " + nameof(UseVersionedId) + " is set to false.");
                }

                _maxVersionCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the default <see cref="ServiceAction"/> to perform when restoring items.
        /// </summary>
        /// <value>The default <see cref="ServiceAction"/> to perform when restoring items.</value>
        public ServiceAction DefaultRestoreAction { get; set; }

        /// <summary>
        /// The backing field for <see cref="UseVersionedId"/>.
        /// </summary>
        private bool _useVersionedId;

        /// <summary>
        /// Gets or sets a value indicating whether or not to use a versioned backup id for created backups.
        /// </summary>
        /// <value><c>true</c> if a versioned backup id is to be used for created backups; otherwise, <c>false</c>.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"><see cref="UseVersionedId"/> cannont be set to false because <see cref="MaxVersionCount"/> is greater than 1.</exception>
        public bool UseVersionedId
        {
            get => _useVersionedId;
            set
            {
                // Versioning can only be turned off once MaxVersionCount is 1 or less, so lower
                // the count first.
                if (MaxVersionCount > 1 && !value)
                {
                    throw new ArgumentOutOfRangeException(nameof(UseVersionedId) + " cannont be set to false because " + nameof(MaxVersionCount) + " is greater than 1.");
                }

                _useVersionedId = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether or not to skip the backup version check (i.e. comparing Checksums).
        /// </summary>
        /// <value><c>true</c> if the versioning check is to be skipped; otherwise, <c>false</c>.</value>
        public bool SkipVersioningCheck { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether or not to cache backup data when performing restoral evaluation concurrently.
        /// </summary>
        /// <value><c>true</c> if data is to be cached; otherwise, <c>false</c>.</value>
        public bool CacheOnRestore { get; set; }
    }
}
