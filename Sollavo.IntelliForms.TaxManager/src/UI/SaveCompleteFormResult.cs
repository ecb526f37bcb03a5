namespace Sollavo.IntelliForms.TaxManager.UI
{
    /// <summary>
    /// An indication of the chosen actions
    /// the user has selected after attempting
    /// to save a complete form.
    /// </summary>
    public enum SaveCompleteFormResult
    {
        /// <summary>
        /// Indicates that the form should be saved.
        /// </summary>
        Save,

        /// <summary>
        /// Indicates that the form should not be saved, but the form should be closed.
        /// </summary>
        DontSaveAndClose,

        /// <summary>
        /// Indicates that the operation should be cancelled.
        /// </summary>
        Cancel
    }
}
