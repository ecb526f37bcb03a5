/*
 * Converts between formset ids and storage container keys.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
	internal static class StorageExtensions
	{
		public static FormsetId ToFormsetId(this ContainerKey innerKey)
		{
			return FormsetId.Parse(innerKey.ItemId.AsString, new StorageFormsetIdParser());
		}

		public static ContainerKey ToContainerKey(this FormsetId outerKey, string type)
		{
            var backupId = outerKey as Backup.Forms.StoredFormset.Storage.FormsetBackupId;
		    // Backup ids get the supplied type and their formatted string, while all other ids get
		    // type "Formset" and their raw Id, ignoring the type argument.
		    return null != backupId ? ContainerKey.Create(((Variant)type), ((Variant)outerKey.ToString(new StorageFormsetIdFormatter()))) : ContainerKey.Create(((Variant)"Formset"), ((Variant)outerKey.Id));
		}
	}
}
