/*
 * Form alert message that adds a key and jurisdiction and form details to the shared alert
 * properties.
 */
namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IFormAlertMessage : IAlertMessageBase
    {
        string Key { get; set; }
        string JurisdictionFullName { get; set; }
        string FormName { get; set; }
        string FormDescription { get; set; }
    }
}
