/*
 * Runs the alerts download end to end against a local HttpServerStandIn. Each StartAsync builds a
 * preferences repository on a file in a per-test profiles folder, and a Unity container holding
 * the profiles folder, the server list and AlertsExtension, from which the IAlertsMessageUpdater
 * is resolved. It then runs NotificationsOnApplicationStartup once and saves. The server's answer
 * function reads _version and _file on every request, so a test changes the next response by
 * assigning them, and the saved preferences carry the stored version from one start to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Preferences;
using Sollavo.Intelliforms.Alerts;
using Sollavo.Intelliforms.Alerts.Interfaces;
using Sollavo.Runtime.Download;
using Unity;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Modules
{
    /// <summary>
    /// 010: at each start the alerts file is fetched from the alerts server (a stand-in on
    /// 127.0.0.1, named by the server list) through the updater that AlertsExtension registers,
    /// and NotificationsOnApplicationStartup shows its notice once per version of the file.
    /// </summary>
    [Collection(WebCollection.Name)]
    public class AlertsDownloadTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, so the first start finds no preferences file;
        /// Dispose removes it with its contents.
        /// </summary>
        private readonly string _profiles = Path.Combine(Path.GetTempPath(), "if-alerts-" + Guid.NewGuid().ToString("N"));
        private readonly HttpServerStandIn _server;
        /// <summary>
        /// Holds the quotes of an ETag value, as the server sends it and the client repeats it in
        /// If-None-Match.
        /// </summary>
        private string _version = "\"v1\"";
        private byte[] _file = Encoding.UTF8.GetBytes(string.Format(ApplicationNoticeTests.AlertsFile, "12/31/49 11:59:59 PM"));

        public AlertsDownloadTests()
        {
            _server = new HttpServerStandIn(head =>
            {
                if (!head.StartsWith("GET /IF/Alerts/Alert.xml "))
                    return ("404 Not Found", "", new byte[0]);
                // A request naming the current version gets 304 with an empty body; a stale or
                // missing tag gets the whole file with the current ETag.
                if (head.IndexOf("If-None-Match: " + _version, StringComparison.OrdinalIgnoreCase) >= 0)
                    return ("304 Not Modified", $"ETag: {_version}\r\n", new byte[0]);
                return ("200 OK", $"ETag: {_version}\r\nContent-Type: text/xml\r\n", _file);
            });
        }

        public void Dispose()
        {
            _server.Dispose();
            if (Directory.Exists(_profiles))
                Directory.Delete(_profiles, true);
        }

        /// <summary>
        /// One start and close of the program: preferences from their file, the alerts notice,
        /// preferences saved.
        /// </summary>
        private async Task<int> StartAsync()
        {
            using var preferences = new PreferencesRepository(new FileBasedPreferencesStorage(Path.Combine(_profiles, "IntelliForms.prefs")), Enumerable.Empty<IPreferenceUpdater>());
            var unity = new UnityContainer();
            unity.RegisterInstance<IUserProfilesConfiguration>(new Profiles(_profiles));
            unity.RegisterInstance<IServerInfo>(new ServerList(_server.Url.ToString()));
            unity.AddExtension(new AlertsExtension());
            // A new Notices for each start, so its count is only what this start showed.
            var shown = new Notices(preferences);

            await new NotificationsOnApplicationStartup(new ApplicationNotificationMessageProvider(), shown, preferences,
                unity.Resolve<IAlertsMessageUpdater>()).OnApplicationStartup();

            // Saving writes the stored version and the show flag set by Notices to the file that
            // the next start reads back.
            preferences.Save();
            return shown.Messages.Count;
        }

        [Fact]
        public async Task TheNoticeOfTheDownloadedFileShowsOnceAndAgainForANewVersion()
        {
            Assert.Equal(1, await StartAsync());

            // The second start sends the saved version, gets 304 and shows nothing.
            Assert.Equal(0, await StartAsync());
            Assert.Contains("If-None-Match: \"v1\"", _server.Requests.Last(), StringComparison.OrdinalIgnoreCase);

            _version = "\"v2\"";
            // The new ETag no longer matches, so the file comes again and its notice shows; three
            // starts made three requests.
            Assert.Equal(1, await StartAsync());
            Assert.Equal(3, _server.Requests.Count);
        }

        [Fact]
        public async Task AnAlertsFileInUtf16ShowsItsNotice()
        {
            // A UTF-16 little-endian preamble, then a matching XML declaration and the same
            // content, so the reader has to take the encoding from the bytes.
            _file = Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes("<?xml version=\"1.0\" encoding=\"utf-16\"?>" +
                string.Format(ApplicationNoticeTests.AlertsFile, "12/31/49 11:59:59 PM"))).ToArray();

            Assert.Equal(1, await StartAsync());
        }

        private sealed class Profiles : IUserProfilesConfiguration
        {
            public Profiles(string path)
            {
                Path = path;
            }

            public string Path { get; }
        }
    }
}
