/*
 * Shows a form alert in the shared alert dialog, always with the checkbox and without links. It
 * stores the outcome in the ShowFormMessage preference, which ActiveFormAlerts checks before
 * showing form alerts.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Printing.Services;

namespace Sollavo.Intelliforms.Alerts
{
    [Export(typeof(IMessagePresenter<IFormAlertMessage>))]
    public class FormAlertsMessagePresenter :MessagePresenterBase, IMessagePresenter<IFormAlertMessage>
    {
        private readonly IPreferenceRepository _preferenceRepository;

        [ImportingConstructor]
        public FormAlertsMessagePresenter(Lazy<IPrintServices> printServices, IPreferenceRepository preferenceRepository)
            :base(printServices)
        {
            _preferenceRepository = preferenceRepository;
        }

        public async Task ShowMessageAsync(IFormAlertMessage alertMessage)
        {
            if (alertMessage == null || alertMessage.Text == string.Empty)
                return;

            // A true dialog result turns ShowFormMessage off, which stops later form alerts; a
            // false one turns it back on.
            var disabledShowMessageAgain = await BuildAndShowAlertDialog(alertMessage.Text, alertMessage.Buttons, alertMessage.Caption, true, "", "", _preferenceRepository.GetValue(AlertsMetadataKeys.ShowFormMessage) == false);
            _preferenceRepository.SetValue(AlertsMetadataKeys.ShowFormMessage, disabledShowMessageAgain == false);
        }
    }
}
