/*
 * Declares dev-mode metadata keys, and extension methods that check two things: whether dev mode
 * is turned on in a preference repository, and whether a key is marked as a dev-mode setting.
 */
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
	public static class DevModeMetadata
	{
		public static readonly MetadataKey DevModeEnabled = new MetadataKey { Name = "DevMode.Enabled", IntrinsicType = typeof(bool), PersistValue = false };

		// Internal Metadata Key
		public static readonly MetadataKey IsDevModeSetting = new MetadataKey { Name = "DevMode.IsDevModeSetting", IntrinsicType = typeof(bool) };

		public static bool IsDevModeEnabled(this Sollavo.Core.Preferences.PreferenceRepository preferences)
		{
			// A null repository counts as dev mode off, and a repository with no entry for the key
			// defaults to false.
			return	preferences == null ? false :
					preferences.Metadata.GetValueOrDefault(DevModeEnabled, Variant.False).AsBool;
		}

		public static bool GetIsDevMode(this MetadataKey metadataKey)
		{
			return metadataKey.Metadata.GetValueOrDefault(Metadata.DevModeMetadata.IsDevModeSetting, Variant.False).AsBool;
		}

		public static bool GetIsDevMode(this IMetadataValue metadataValue)
		{
			return metadataValue.Key.GetIsDevMode();
		}

	}
}
