/*
 * Declares three user preferences as metadata keys, each with a name string and a default value.
 * The PreferenceAttribute on each key gives its hidable-dialog flag or its group, subgroup, rank
 * and custom editor type. The defaults are false, 100 and InputBoxColorTypes.SYSTEM.
 */
using Sollavo.IntelliForms.Infrastructure.Attributes;
using Sollavo.IntelliForms.Infrastructure.Enums;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.TaxManager
{
    public static class TaxManagerMetadataKeys
    {
        /// <summary>
        /// With the default of false, this hidable dialog is not hidden until the preference is set
        /// to true.
        /// </summary>
        [PreferenceAttribute(IsHidableDialog = true)]
        public static readonly MetadataKey<bool> IsOverrideJumpToDialogHidden =
            new MetadataKey<bool>("IsOverrideJumpToDialogHidden", false);

        [PreferenceAttribute(Group = "Forms", SubGroup = "Default Forms Zoom Level", SubGroupRank = 1,
            CustomEditorType = typeof(DefaultFormsZoomLevelEditor), Rank = 2)]
        public static readonly MetadataKey<int> DefaultFormsZoomLevelKey =
            new MetadataKey<int>("DefaultFormsZoomLevel", 100);

        [PreferenceAttribute(Group = "Data Entry", SubGroup = "Input Box Color",
            CustomEditorType = typeof(InputBoxColorPreferencesEditor), Rank = 1)]
        public static readonly MetadataKey<InputBoxColorTypes> InputBoxColor =
            new MetadataKey<InputBoxColorTypes>("InputBoxColor", InputBoxColorTypes.SYSTEM);
    }
}
