namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
    /// <summary>
    /// Outcome of the override dialog. Override is 0, so an unassigned value reads as a
    /// confirmation.
    /// </summary>
    public enum OverrideConfirmationResult
    {
        /// <summary>
        ///   The user confirmed that the cell override should proceed
        /// </summary>
        Override,

        /// <summary>
        ///   The user wants to jump to the named cell
        /// </summary>
        JumpTo,

        /// <summary>
        ///   The user cancelled the dialog
        /// </summary>
        Cancel
    }
}
