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
    /// 010: at start NotificationsOnApplicationStartup reads the application notice of the
    /// downloaded alerts file and shows it until the user asks not to see it again; a new version
    /// of the file shows it again. The dialog (WPF) is replaced by a presenter that records the
    /// notice and ticks "Don't show this message again", and the download (AlertsMessageUpdater
    /// over 026's XmlVersionedWebResourceProvider, which does not build yet) by the file and its
    /// version.
    /// </summary>
    public class ApplicationNoticeTests
    {
        private const string AlertsFile =
            "<alerts>" +
            "<brand><brandID>Other</brandID><messages icon='info' caption='Other brand' start_date_time='01/01/20 12:00:00 AM' end_date_time='12/31/49 11:59:59 PM'>" +
            "<message><text>Not ours.</text></message></messages></brand>" +
            "<brand><brandID></brandID><messages icon='info' caption='Notice' start_date_time='01/01/20 12:00:00 AM' end_date_time='{0}'>" +
            "<message><text>The servers move on Friday.</text><buttons>_OK~_Print</buttons><hascheckbox>true</hascheckbox></message></messages></brand>" +
            "</alerts>";

        private readonly PreferencesRepository _preferences = new PreferencesRepository(new NoStorage(), Enumerable.Empty<IPreferenceUpdater>());
        private readonly Notices _shown;

        public ApplicationNoticeTests()
        {
            _shown = new Notices(_preferences);
        }

        private Task StartAsync(string version, string endDateTime = "12/31/49 11:59:59 PM")
        {
            var alerts = new DownloadedAlerts(string.Format(AlertsFile, endDateTime), version);
            return new NotificationsOnApplicationStartup(new ApplicationNotificationMessageProvider(), _shown, _preferences, alerts).OnApplicationStartup();
        }

        [Fact]
        public async Task TheNoticeShowsOnceAndAgainForANewVersionOfTheFile()
        {
            await StartAsync("\"v1\"");
            var notice = Assert.Single(_shown.Messages);
            Assert.Equal("Notice", notice.Caption);
            Assert.Equal("The servers move on Friday.", notice.Text);
            Assert.Equal(new[] { "_OK", "_Print" }, notice.Buttons);
            Assert.True(notice.HasCheckBox);

            await StartAsync("\"v1\"");
            Assert.Single(_shown.Messages);

            await StartAsync("\"v2\"");
            Assert.Equal(2, _shown.Messages.Count);
        }

        [Fact]
        public async Task ANoticePastItsEndIsNotShown()
        {
            await StartAsync("\"v1\"", "01/02/20 12:00:00 AM");

            Assert.Empty(_shown.Messages);
            Assert.Equal("\"v1\"", _preferences.GetValue(AlertsMetadataKeys.ApplicationMessageVersion));
        }

        private sealed class DownloadedAlerts : IAlertsMessageUpdater
        {
            private readonly string _file;

            public DownloadedAlerts(string file, string version)
            {
                _file = file;
                Version = version;
            }

            public Task<Stream> GetAlertsAsync() => Task.FromResult<Stream>(new MemoryStream(Encoding.UTF8.GetBytes(_file)));

            public string Message { get; set; }

            public string Version { get; set; }
        }

        /// <summary>
        /// Records each notice and answers like the dialog with its box ticked.
        /// </summary>
        private sealed class Notices : IMessagePresenter<IApplicationNotificationMessage>
        {
            private readonly IPreferenceRepository _preferences;

            public Notices(IPreferenceRepository preferences)
            {
                _preferences = preferences;
            }

            public List<IApplicationNotificationMessage> Messages { get; } = new List<IApplicationNotificationMessage>();

            public Task ShowMessageAsync(IApplicationNotificationMessage alertMessage)
            {
                Messages.Add(alertMessage);
                _preferences.SetValue(AlertsMetadataKeys.ShowApplicationMessage, false);
                return Task.CompletedTask;
            }
        }

        private sealed class NoStorage : IPreferencesStorage
        {
            public void Save(IMetadataReadonly metadata)
            {
            }

            public IEnumerable<KeyValuePair<MetadataKey, object>> Load() => Enumerable.Empty<KeyValuePair<MetadataKey, object>>();
        }
    }
}
