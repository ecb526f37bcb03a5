/*
 * Declares the typed preference keys for the infrastructure layer, each with a stored name and a
 * default that is returned when nothing is stored. Three keys carry Preference attributes that
 * place them under Forms, General Settings, ordered by SubGroupRank 1 to 3, and two of those name
 * custom editor controls. SavedFormsPreferenceUpdater reads and rewrites the saved-path and
 * selected-path keys.
 */
using System;
using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.IntelliForms.Infrastructure.UI;
using Sollavo.Metadata;

// Registers the keys below by name, so that stored preferences can be read back (JsonMetadataSerializer).
[assembly: MetadataKeyProviderClass(typeof(Sollavo.IntelliForms.Infrastructure.InfrastructureMetadataKeys))]

namespace Sollavo.IntelliForms.Infrastructure
{
  public static class InfrastructureMetadataKeys
  {
    public static readonly MetadataKey<bool> DevModeEnabledKey = new MetadataKey<bool>("DevModeEnabled", false, false);

    /// <summary>
    /// A null default means no folder has been chosen yet; SavedFormsPreferenceUpdater then fills
    /// in the data path repository's default.
    /// </summary>
    public static readonly MetadataKey<string?> SelectedFormsPathKey = new MetadataKey<string?>("SelectedFormsPath", defaultValue: null);

    public static readonly MetadataKey<string?> UserProfilesPathKey = new MetadataKey<string?>("UserProfilesPath", defaultValue: null, isRoaming: true);

    /// <summary>
    /// SavedFormsPreferenceUpdater treats the empty path list and empty default path as unset and
    /// replaces them with the user storage folder.
    /// </summary>
    [Preference(Group = "Forms", SubGroup = "General Settings", AccessText = "Saved Data Path:", SubGroupRank = 1, CustomEditorType = typeof(SavedFormsPathPreferenceControl), Rank = 1)]
    public static readonly MetadataKey<FormsSavedFormsPathSettings> SavedFormsPathKey = new MetadataKey<FormsSavedFormsPathSettings>("SavedFormsPath", new FormsSavedFormsPathSettings(Array.Empty<string>(), string.Empty), isRoaming: true);

    [Preference(Group = "Forms", SubGroup = "General Settings", AccessText = "Auto-_Save forms after", SubGroupRank = 2, CustomEditorType = typeof(AutoSaveFormsPreferenceControl), Rank = 1)]
    public static readonly MetadataKey<FormsAutoSaveSettings> AutoSaveFormsKey = new MetadataKey<FormsAutoSaveSettings>("AutoSaveForms", new FormsAutoSaveSettings(), isRoaming: true);

    [Preference(Group = "Forms", SubGroup = "General Settings", SubGroupRank = 3, AccessText = "Show the _form tabs on left", Rank = 1)]
    public static readonly MetadataKey<bool> ShowTheFormTabsOnLeftKey = new MetadataKey<bool>("ShowTheFormTabsOnLeft", false, isRoaming: true);

    /// <summary>
    /// The default, new DateTime(), equals DateTime.MinValue.
    /// </summary>
    public static readonly MetadataKey<DateTime> LastAdminConfigureKey = new MetadataKey<DateTime>("LastAdminConfigure", new DateTime(), isRoaming: true);
  }
}
