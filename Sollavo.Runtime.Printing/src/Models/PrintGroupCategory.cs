/*
 * Names the categories a print group can fall into; the singular names at the end are aliases for
 * the plural members.
 */
namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Unknown is the default value of 0.
    /// </summary>
    public enum PrintGroupCategory
    {
        Unknown,
        ClientDocuments,
        Forms,
        Statements,
        Worksheets,
        Reports,
        FederalAttachmentsForState,
        Main,
        SchedulesForm,
        ReadOnly,
        Mandatory,
        ElectronicFiling,
        Formset,
        /// <summary>
        /// Form equals Forms (2), so converting 2 to text may give either name.
        /// </summary>
        Form = Forms,
        Statement = Statements,
        Worksheet = Worksheets,
    }
}
