using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Backup.Forms.StoredFormset.Storage
{
    /// <summary>
    /// The base class for backup services containing formset data.
    /// </summary>
    /// <remarks>NOTE: The generic type cannot be refactored to use the DocumentOb interface because of restrictions on the IStoredItem class.</remarks>
    public abstract class StoredFormsetBackupServiceBase : BackupServiceBase<IFormsetDescriptor, Structure.Forms.Client.FormsetId, Variant>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StoredFormsetBackupServiceBase"/> class.
        /// </summary>
        /// <param name="id">A unique identifier given to this instance of the backup.</param>
        protected StoredFormsetBackupServiceBase(Variant id) : base(id) { }

        /// <summary>
        /// Gets or sets the IStoredItemRepository for querying items to be backed up.
        /// </summary>
        /// <value>The IStoredItemRepository for querying items to be backed up.</value>
        public Structure.Forms.StoredFormset.IStoredFormsetRepository ItemRepository { get; set; }

        /// <summary>
        /// Gets or sets the IStoredItemRepository for querying backups.
        /// </summary>
        /// <value>The IStoredItemRepository for querying backups.</value>
        public Structure.Forms.StoredFormset.IStoredFormsetRepository BackupItemRepository { get; set; }
    }
}
