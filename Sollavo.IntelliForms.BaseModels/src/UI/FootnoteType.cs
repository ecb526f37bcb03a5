namespace Sollavo.IntelliForms.BaseModels.UI
{
    /// <summary>
    /// Footnote severity. Information is 0, so it is the default value.
    /// </summary>
    public enum FootnoteType
    {
        Information,
        Warning,
        /// <summary>
        /// A line that must catch the eye, such as that deleted files cannot be recovered.
        /// </summary>
        AlertedText,
        Default,
        Critical
    }
}
