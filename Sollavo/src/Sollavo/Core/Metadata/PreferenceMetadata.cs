/*
 * Classifies a metadata key by the string stored under the Type key in that key's own metadata.
 * The public extension methods on metadata values delegate to the checks on the key, most of which
 * are private.
 */
namespace Sollavo.Core.Metadata
{
	public static class PreferenceMetadata
	{
		public const string Application = "Application";
		public const string User = "User";
		public const string File = "File";
		public const string Machine = "Machine";
		public const string BackupAndFiles = "BackupAndFiles";

        public static readonly MetadataKey Type = new MetadataKey { Name = "Type", IntrinsicType = typeof(string) };

		public static bool IsApplicationPreference(this MetadataKey metadataKey)
		{
			// HasValue is checked first, so a key without a Type entry returns false rather than
			// reading the indexer for a missing entry.
			return metadataKey.Metadata.HasValue(Type) && metadataKey.Metadata[Type].AsString == Application;
		}

		public static bool IsApplicationPreference(this IMetadataValue metadataValue)
		{
			return metadataValue.Key.IsApplicationPreference();
		}

		private static bool IsUserPreference(this MetadataKey metadataKey)
		{
			// A key with no Type entry counts as a user preference, which makes User the default
			// category; the other checks need an explicit match.
			return !metadataKey.Metadata.HasValue(Type) || metadataKey.Metadata[Type].AsString == User;
		}

		public static bool IsUserPreference(this IMetadataValue metadataValue)
		{
			return metadataValue.Key.IsUserPreference();
		}

		private static bool IsMachinePreference(this MetadataKey metadataKey)
		{
			return metadataKey.Metadata.HasValue(Type) && metadataKey.Metadata[Type].AsString == Machine;
		}

		public static bool IsMachinePreference(this IMetadataValue metadataValue)
		{
			return metadataValue.Key.IsMachinePreference();
		}

		private static bool IsBackupAndFilesPreference(this MetadataKey metadataKey)
		{
			return metadataKey.Metadata.HasValue(Type) && metadataKey.Metadata[Type].AsString == BackupAndFiles;
		}

		public static bool IsBackupAndFilesPreference(this IMetadataValue metadataValue)
		{
			return metadataValue.Key.IsBackupAndFilesPreference();
		}
	}
}
