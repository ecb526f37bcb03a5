using Sollavo.Metadata;

// Registers the key below by name, so that the stored preference can be read back.
[assembly: MetadataKeyProviderClass(typeof(Sollavo.IntelliForms.BaseModels.UI.Forms.MetadataKeys))]

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    /// <summary>
    /// The preferences of the sheet controls.
    /// </summary>
    public static class MetadataKeys
    {
        /// <summary>
        /// Set once the user ticks "don't show again" on the override confirmation of a cell that
        /// can be overridden; the dialog is then skipped for such cells.
        /// </summary>
        public static readonly MetadataKey<bool> IsOverrideDialogHidden = new MetadataKey<bool>("IsOverrideDialogHidden", false);
    }
}
