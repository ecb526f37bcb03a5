/*
 * Loads a stored formset with the password salt and hash taken from its descriptor's metadata.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
	public static class StoredFormsetExtensions
	{
		/// <summary>
		/// Each value missing from the descriptor metadata is passed to Load as string.Empty.
		/// </summary>
		public static IFormsetData LoadSecure(this IStoredFormset formset)
		{
			var metadata = formset.GetDescriptor().Metadata;
			return formset.Load(GetSalt(metadata), GetHash(metadata));
		}

		/// <summary>
		/// GetSalt and GetHash differ only in the metadata key they read.
		/// </summary>
		private static string GetSalt(IMetadata metadata)
		{
			return metadata.HasValue(StorageMetadata.PasswordSalt)
				? metadata.GetMetadataValue(StorageMetadata.PasswordSalt).Value.AsString
				: string.Empty;
		}

		private static string GetHash(IMetadata metadata)
		{
			return metadata.HasValue(StorageMetadata.PasswordHash)
				? metadata.GetMetadataValue(StorageMetadata.PasswordHash).Value.AsString
				: string.Empty;
		}
	}
}
