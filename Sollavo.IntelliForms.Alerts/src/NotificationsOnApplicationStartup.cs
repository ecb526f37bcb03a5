/*
 * Runs at application startup to fetch the notification data and decide whether to show a notice.
 * When a stream arrives whose updater version differs from the stored one, the new version is
 * saved and the show flag is set. While the flag is true and a stream exists, the first matching
 * notice is shown if its time window covers the current time. The stream is disposed on every path
 * where one was returned.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.Intelliforms.Alerts.Interfaces;

namespace Sollavo.Intelliforms.Alerts
{
    /// <summary>
    /// Exported as a startup listener with an "order" metadata value of -2, which the host may use
    /// for sequencing.
    /// </summary>
    [Export(typeof(IApplicationStartupListener))]
    [ExportMetadata("order", -2)]
    public class NotificationsOnApplicationStartup : IApplicationStartupListener
    {
        private readonly IMessageProvider<IApplicationNotificationMessage> _applicationAlertMessageProvider;
        private readonly IMessagePresenter<IApplicationNotificationMessage> _messagePresenter;
        private readonly IPreferenceRepository _preferenceRepository;
        private readonly IAlertsMessageUpdater _alertsMessageUpdater;

        [ImportingConstructor]
        public NotificationsOnApplicationStartup(IMessageProvider<IApplicationNotificationMessage> applicationAlertMessageProvider, IMessagePresenter<IApplicationNotificationMessage> messagePresenter, IPreferenceRepository preferenceRepository, IAlertsMessageUpdater alertsMessageUpdater)
        {
            _applicationAlertMessageProvider = applicationAlertMessageProvider;
            _messagePresenter = messagePresenter;
            _preferenceRepository = preferenceRepository;
            _alertsMessageUpdater = alertsMessageUpdater;
        }

        public async Task OnApplicationStartup()
        {
            var xmlStream = await _alertsMessageUpdater.GetAlertsAsync();
            // Version is read after GetAlertsAsync completes. For example, a stored "3" and an
            // updater version "4" store "4" and turn the flag on; equal versions leave both
            // preferences as they were.
            if (xmlStream != null && _preferenceRepository.GetValue<string>(AlertsMetadataKeys.ApplicationMessageVersion) != _alertsMessageUpdater.Version)
            {
                _preferenceRepository.SetValue(AlertsMetadataKeys.ApplicationMessageVersion, _alertsMessageUpdater.Version);
                _preferenceRepository.SetValue(AlertsMetadataKeys.ShowApplicationMessage, true);
            }
            // The flag is read even when nothing was fetched, but a notice is shown only when a
            // stream exists; a stream not shown is closed, so the next download can replace the file.
            if (_preferenceRepository.GetValue<bool>(AlertsMetadataKeys.ShowApplicationMessage))
            {
                if (xmlStream != null)
                {
                    // The using block disposes the stream once the notice has been shown or
                    // skipped.
                    using (xmlStream)
                    {
                        await ShowApplicationNotificationsAsync(xmlStream);
                    }
                }
            }
            else
            {
                xmlStream?.Dispose();
            }
        }

        private async Task ShowApplicationNotificationsAsync(Stream stream)
        {
            // Only the first message that passes the BrandId filter is considered, so at most one
            // notice is shown per startup.
            var applicationNotification = _applicationAlertMessageProvider.GetMessages(stream).FirstOrDefault(m => m.BrandId.Equals(""));
            var now = System.DateTime.Now;
            // Both ends of the window are inclusive: with an end of 17:00, a check at exactly
            // 17:00 shows the notice and one at 17:01 does not. A notice with null Text is
            // skipped.
            if (applicationNotification != null && applicationNotification.Text != null && now >= applicationNotification.StartDateTime && now <= applicationNotification.EndDateTime)
            {
                await _messagePresenter.ShowMessageAsync(applicationNotification);
            }
        }
    }
}
