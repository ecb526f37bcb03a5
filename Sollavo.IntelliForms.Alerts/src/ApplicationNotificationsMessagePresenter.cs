/*
 * Shows an application notification in the shared alert dialog and stores the user's show-again
 * choice in the ShowApplicationMessage preference.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Metadata;

namespace Sollavo.Intelliforms.Alerts
{

    [Export(typeof(IMessagePresenter<IApplicationNotificationMessage>))]
    public class ApplicationNotificationsMessagePresenter: MessagePresenterBase, IMessagePresenter<IApplicationNotificationMessage>
    {
        private readonly IPreferenceRepository _preferenceRepository;
        private readonly IMessageFormatter _messageFormatter;

        [ImportingConstructor]
        public ApplicationNotificationsMessagePresenter(Lazy<IPrintServices> printServices, IPreferenceRepository preferenceRepository, IMessageFormatter messageFormatter)
            :base(printServices)
        {
            _preferenceRepository = preferenceRepository;
            _messageFormatter = messageFormatter;
        }

        public async Task ShowMessageAsync(IApplicationNotificationMessage alertMessage)
        {
            // Nothing is shown for a null message or one without text.
            if (alertMessage?.Text == null)
                return;

            // Placeholders are expanded with a null form master descriptor, as no form is
            // involved.
            var message = _messageFormatter.GetFormattedMessage(null, alertMessage.Text);
            // The dialog receives whether the preference is currently off. The preference is then
            // set to the opposite of the dialog's result, so a true result turns
            // ShowApplicationMessage off.
            var disabledShowMessageAgain = await BuildAndShowAlertDialog(message, alertMessage.Buttons, alertMessage.Caption, alertMessage.HasCheckBox, alertMessage.Link, alertMessage.ButtonLink, _preferenceRepository.GetValue(AlertsMetadataKeys.ShowApplicationMessage) == false);
            _preferenceRepository.SetValue(AlertsMetadataKeys.ShowApplicationMessage, disabledShowMessageAgain == false);
        }
    }
}
