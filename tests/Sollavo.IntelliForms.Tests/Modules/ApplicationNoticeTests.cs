/*
 * Feeds NotificationsOnApplicationStartup an alerts file from memory through DownloadedAlerts, so
 * no server is involved, and checks which notice it picks. AlertsFile is a format string whose
 * only slot is the end date of the application's own notice; AlertsDownloadTests formats it too.
 * Notices records each shown notice and sets ShowApplicationMessage to false, as a dialog answered
 * with its checkbox ticked would. Reusing one Notices and one repository across both runs lets the
 * second run see that answer and the first run's count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Preferences;
using Sollavo.Intelliforms.Alerts;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Metadata;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// 010: which notice of the alerts file NotificationsOnApplicationStartup shows (the download
    /// itself: AlertsDownloadTests).
    /// </summary>
    public class ApplicationNoticeTests
    {
        /// <summary>
        /// A notice of another brand first, then the application's own (empty brand id).
        /// </summary>
        internal const string AlertsFile =
            "<alerts>" +
            "<brand><brandID>Other</brandID><messages icon='info' caption='Other brand' start_date_time='01/01/20 12:00:00 AM' end_date_time='12/31/49 11:59:59 PM'>" +
            "<message><text>Not ours.</text></message></messages></brand>" +
            "<brand><brandID></brandID><messages icon='info' caption='Notice' start_date_time='01/01/20 12:00:00 AM' end_date_time='{0}'>" +
            "<message><text>The servers move on Friday.</text><buttons>_OK~_Print</buttons><hascheckbox>true</hascheckbox></message></messages></brand>" +
            "</alerts>";

        [Fact]
        public async Task OnlyTheApplicationsNoticeIsShownAndOnlyUntilItsEnd()
        {
            // NoStorage loads nothing and drops what is saved, so the repository starts empty and
            // holds values only in memory.
            var preferences = new PreferencesRepository(new NoStorage(), Enumerable.Empty<IPreferenceUpdater>());
            var shown = new Notices(preferences);

            await new NotificationsOnApplicationStartup(new ApplicationNotificationMessageProvider(), shown, preferences,
                new DownloadedAlerts(string.Format(AlertsFile, "12/31/49 11:59:59 PM"), "\"v1\"")).OnApplicationStartup();
            // Only the empty-brand notice is taken; the other brand's notice is skipped even
            // though it comes first in the file.
            var notice = Assert.Single(shown.Messages);
            Assert.Equal("Notice", notice.Caption);
            // The buttons text is split at the tilde into two labels.
            Assert.Equal(new[] { "_OK", "_Print" }, notice.Buttons);
            Assert.True(notice.HasCheckBox);

            // A new version whose notice ends a day after it starts, so it is already over when
            // the test runs.
            await new NotificationsOnApplicationStartup(new ApplicationNotificationMessageProvider(), shown, preferences,
                new DownloadedAlerts(string.Format(AlertsFile, "01/02/20 12:00:00 AM"), "\"v2\"")).OnApplicationStartup();
            // Still only the one notice from the first run.
            Assert.Single(shown.Messages);
            // The new version is stored even though its notice is not shown.
            Assert.Equal("\"v2\"", preferences.GetValue(AlertsMetadataKeys.ApplicationMessageVersion));
        }

        /// <summary>
        /// The alerts file as downloaded, with its version.
        /// </summary>
        private sealed class DownloadedAlerts : IAlertsMessageUpdater
        {
            private readonly string _file;

            public DownloadedAlerts(string file, string version)
            {
                _file = file;
                Version = version;
            }

            /// <summary>
            /// A new MemoryStream on each call, so every read starts at the beginning; the text is
            /// encoded as UTF-8.
            /// </summary>
            public Task<Stream> GetAlertsAsync() => Task.FromResult<Stream>(new MemoryStream(Encoding.UTF8.GetBytes(_file)));

            public string Message { get; set; }

            public string Version { get; set; }
        }

        private sealed class NoStorage : IPreferencesStorage
        {
            public void Save(IMetadataReadonly metadata)
            {
            }

            public IEnumerable<KeyValuePair<MetadataKey, object>> Load() => Enumerable.Empty<KeyValuePair<MetadataKey, object>>();
        }
    }

    /// <summary>
    /// Stands in for the notice dialog (WPF): records each notice and answers like the dialog with
    /// "Don't show this message again" ticked.
    /// </summary>
    internal sealed class Notices : IMessagePresenter<IApplicationNotificationMessage>
    {
        private readonly IPreferenceRepository _preferences;

        public Notices(IPreferenceRepository preferences)
        {
            _preferences = preferences;
        }

        /// <summary>
        /// Grows across calls on the same instance.
        /// </summary>
        public List<IApplicationNotificationMessage> Messages { get; } = new List<IApplicationNotificationMessage>();

        public Task ShowMessageAsync(IApplicationNotificationMessage alertMessage)
        {
            Messages.Add(alertMessage);
            // Written to the shared repository, so it outlives this call and is saved with the
            // other preferences.
            _preferences.SetValue(AlertsMetadataKeys.ShowApplicationMessage, false);
            return Task.CompletedTask;
        }
    }
}
