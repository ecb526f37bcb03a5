/*
 * Finds the alert message for a form view model; returning null means no alert.
 */
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IFormAlertResolver
    {
        IFormAlertMessage GetFormAlertMessage(IIfFormViewModel formViewModel);
    }
}
