namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// Describes the possible user actions
    /// that can be taken when the user seeks to
    /// modify the name, instance, etc. of a form.
    /// </summary>
    public enum RenameFormResult
    {
        /// <summary>
        /// Signals that the user wishes to rename the form.
        /// </summary>
        Rename,

        /// <summary>
        /// Signals that the user wishes to cancel the operation.
        /// </summary>
        Cancel
    }
}
