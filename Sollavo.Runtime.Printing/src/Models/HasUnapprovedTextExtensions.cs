namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Provides extensions methods to common scenarios that use <see cref="Models.IHasUnapprovedText"/>
    /// </summary>
    /// <remarks>
    /// Exists to stave off inheritance inflammation disease.
    /// </remarks>
    public static class HasUnapprovedTextExtensions
    {
        /// <summary>
        /// Gets the 'unapproved' text of an item if it exists.
        /// </summary>
        /// <param name="item">The item to search.</param>
        /// <returns>
        /// The item's unapproved text if it exists, null otherwise.
        /// </returns>
        public static string GetUnapprovedText(this IPrintablePage item)
        {
            // The safe cast gives null both for a null item and for an item that does not
            // implement IHasUnapprovedText.
            return (item as IHasUnapprovedText)?.UnapprovedText;
        }
    }
}
