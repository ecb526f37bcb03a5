namespace Sollavo.IntelliForms.Forms
{
    public partial class FormPropertyResolver
    {
        /// <summary>
        /// The parts of a form that FormSheetCounts counts, each valued at its position in that
        /// comma-separated list.
        /// </summary>
        public enum FormCountCategory
        {
            FormPages = 0,
            FormWorksheets = 1,
            FormStatements = 2,
            FormDetails = 3,
        }
    }
}
