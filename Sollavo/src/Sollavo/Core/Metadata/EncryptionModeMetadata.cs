/*
 * Declares the persisted encryption preference key, marked as a dev-mode setting, and a property
 * that reads its current value.
 */
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
	public static class EncryptionModeMetadata
	{
		[Preferences.Preference(Group = "DevMode - Other", Caption = "Use encryption to store data (requires restart)", DefaultValue = true, Rank = 3.0)]
		public static readonly MetadataKey EncryptionModeEnabled = new MetadataKey { Name = "EncryptionMode.Enabled", PersistValue = true, IntrinsicType = typeof(bool), Metadata = { {DevModeMetadata.IsDevModeSetting, Variant.True } } };

		/// <summary>
		/// Yields false when there is no current preference repository.
		/// </summary>
		public static bool IsEncryptionEnabled =>Sollavo.Core.Preferences.PreferenceRepository.Current?.Metadata[EncryptionModeEnabled].AsBool ?? false;
	}
}
