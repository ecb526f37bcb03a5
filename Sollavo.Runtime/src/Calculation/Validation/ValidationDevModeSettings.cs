/*
 * Declares a persisted boolean dev-mode preference that is off by default, and reads it. The value
 * comes from the current preference repository's metadata.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Validation
{
    public static class ValidationDevModeSettings
    {
        [PreferenceAttribute(
            Group = "DevMode - Runtime",
            Caption = "Show missing validation rules on forms",
            DefaultValue = false,
            Rank = 4 )]
        public static readonly MetadataKey DevModeValidationShowMissingRules = new MetadataKey
        {
            Name = "DevMode.Validation.ShowMissingRules",
            IntrinsicType = typeof(bool),
            PersistValue = true,
            Metadata = { { DevModeMetadata.IsDevModeSetting, Variant.True } }
        };

        public static bool ShowMissingValidationRules
        {
            get
            {
				var repository = PreferenceRepository.Current;
				// Without a current repository there is nothing to look the key up in, so the
				// default false is returned.
				if (repository == null)
				{
					return false;
				}
				return repository.Metadata[DevModeValidationShowMissingRules].AsBool;
            }
        }
    }
}
