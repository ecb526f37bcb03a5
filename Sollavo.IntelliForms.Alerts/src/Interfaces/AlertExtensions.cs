/*
 * Extension methods that resolve the alert for a form view model and show it through a presenter.
 * They return early on a null form view model or a null message, so a resolver signals "no alert"
 * by returning null.
 */
using System.Threading.Tasks;

using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public static class AlertExtensions
    {
        /// <summary>
        /// The resolver is called on each check and the message is discarded; a null form view
        /// model gives false without calling the resolver.
        /// </summary>
        public static bool HasFormAlert(this IFormAlertResolver resolver, IIfFormViewModel formViewModel)
        {
            return formViewModel != null && resolver.GetFormAlertMessage(formViewModel) != null;
        }

        public static async Task TryResolveAndShowAlert(this IIfFormViewModel formViewModel, IFormAlertResolver resolver, IMessagePresenter<IFormAlertMessage> presenter)
        {
            if (formViewModel == null)
            {
                return;
            }
            // The resolver is called once, and that same message is then passed to the presenter.
            var alert = resolver.GetFormAlertMessage(formViewModel);
            if (alert == null)
            {
                return;
            }

            await presenter.ShowMessageAsync(alert);
        }
    }
}
