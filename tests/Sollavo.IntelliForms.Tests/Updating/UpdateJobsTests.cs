/*
 * Each test instance starts an HttpListener on a free loopback port that serves files from a fresh
 * temp folder, and keeps a separate temp folder as the machine's local data. Helpers write server
 * files and zips, build a 2023 UpdateFacilitator whose server list points at the listener, and run
 * AutomaticUpdate while collecting every reported event for assertions. Dispose closes the
 * listener, which ends the serving loop, and deletes both folders. The class is in the ProgramData
 * xUnit collection, so xUnit does not run it in parallel with other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sollavo.Brasaren.Updating;
using Sollavo.Core.Data.Accessor;
using Sollavo.IntelliForms.Tests.Modules;
using Sollavo.IntelliForms.Tests.Start;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Updating
{
    /// <summary>
    /// The update server is an outside server: a listener on 127.0.0.1 serves its files from a
    /// folder, and the server list the facilitator reads points at it.
    /// </summary>
    [Collection(ProgramDataCollection.Name)]
    public partial class UpdateJobsTests : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly string _server;
        /// <summary>
        /// Both folders carry a new GUID per instance, so tests never see one another's files.
        /// </summary>
        readonly string _serverFolder = Path.Combine(Path.GetTempPath(), "upd-srv-" + Guid.NewGuid().ToString("N"));
        readonly string _local = Path.Combine(Path.GetTempPath(), "upd-local-" + Guid.NewGuid().ToString("N"));

        public UpdateJobsTests()
        {
            // The port is one the OS has just handed to a probe and released, and the listener
            // then binds it.
            _server = "http://127.0.0.1:" + ClosedPort() + "/";
            _listener.Prefixes.Add(_server);
            _listener.Start();
            // Serve runs on a pool thread for the instance's lifetime; nothing awaits it.
            Task.Run(Serve);
        }

        /// <summary>
        /// Handles one request at a time: the URL path maps to a file under the server folder,
        /// which is returned with the default 200 status, or 404 if it is missing. For example,
        /// /Forms2023/IF.frm.full.zip.00003 maps to
        /// &lt;serverFolder&gt;/Forms2023/IF.frm.full.zip.00003, and a manifest the server lacks
        /// comes back as 404.
        /// </summary>
        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and returning here ends the
                // loop.
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                // The leading slash is trimmed because Path.Combine returns a rooted second
                // argument as it stands, which would drop the server folder.
                var file = Path.Combine(_serverFolder, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// Creates any parent folders first, so paths such as Forms2023/Revisions/W/W2.sfsfmz.0003
        /// can be served right away.
        /// </summary>
        void ServerFile(string path, string content)
        {
            var file = Path.Combine(_serverFolder, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }

        public void Dispose()
        {
            _listener.Close();
            foreach (var dir in new[] { _serverFolder, _local })
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static string AvailableVersions(string version) =>
            $"<AvailableVersions><Version><colVersion>{version}</colVersion><colLocation>setup.zip</colLocation></Version></AvailableVersions>";

        /// <summary>
        /// Binding port 0 lets the OS choose a free port, which is read back and released. The
        /// result is used both as the listener's port and, unused, as an address where nothing
        /// answers.
        /// </summary>
        static int ClosedPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static UpdateJobsTests()
        {
            // The downloader's connectivity check opens the ConnectivityUrl setting after a failed
            // request: it points at this machine, where nothing answers.
            ConfigurationManager.AppSettings.Set("ConnectivityUrl", "127.0.0.1:" + ClosedPort() + "/");
        }

        string Assets => Path.Combine(_local, "Assets");

        /// <summary>
        /// Both the Facilitator's log manager and the tests that read logs back use this same
        /// folder, so entries written during a run can be read from it.
        /// </summary>
        string UpdateLogs => Path.Combine(_local, "UpdateLogs", "2023");

        FileDataAccessor Accessor()
        {
            // Each call builds a new accessor over the same local folder, so state saved by one
            // run is seen by the next through the files.
            var accessor = new FileDataAccessor(_local);
            accessor.RegisterSerializer(new BinaryDataSerializer());
            return accessor;
        }

        /// <summary>
        /// The facilitator as the Update plugin's Updater makes it for 2023: the server list file
        /// names the update server, the program updater downloads into Assets/2023/Program.
        /// </summary>
        UpdateFacilitator Facilitator(string server, IDataAccessor accessor, IManifestChangeMonitor monitor)
        {
            var serverList = Path.Combine(_local, "ServerInfo.csv");
            Directory.CreateDirectory(_local);
            // The file is rewritten on every call, so only the server given to the most recent
            // Facilitator call is listed.
            File.WriteAllText(serverList, "Year,Server,ServerType\r\n2023," + server + ",Forms\r\n");
            return new UpdateFacilitator("2023", "IF.mft", Assets, serverList, accessor, monitor,
                                         new FileBasedProgramUpdater(new ServerList(server), "2023", Path.Combine(Assets, "2023", "Program")),
                                         new FileBasedUpdateLogManager(UpdateLogs));
        }

        /// <summary>
        /// Blocks for up to 60 s and fails the test on timeout. The events list is locked because
        /// reports can come from threads other than the test's.
        /// </summary>
        static List<UpdateEventArgs> Run(UpdateFacilitator facilitator, UpdateTypes types)
        {
            var events = new List<UpdateEventArgs>();
            Assert.True(facilitator.AutomaticUpdate(new DirectProgress<UpdateEventArgs>(e => { lock (events) events.Add(e); }),
                                                    CancellationToken.None, types).Wait(60000));
            return events;
        }

        /// <summary>
        /// Assert.Single fails if the event is reported zero times or more than once; otherwise its
        /// Item is returned.
        /// </summary>
        static UpdateItem Item(List<UpdateEventArgs> events, UpdateEvent updateEvent) =>
            Assert.Single(events, e => e.Event == updateEvent).Item;

        [Fact]
        public void ProgramUpdate_NewerVersionIsFoundAndDownloaded_EqualOneIsNot()
        {
            ServerFile("Sollavo/Core/AvailableVersions.xml", AvailableVersions("999.0.0.0"));
            ServerFile("Sollavo/Core/999.0.0.0/setup.zip", "installer");
            var facilitator = Facilitator(_server, Accessor(), new LocalManifestChangeMonitor());

            var events = Run(facilitator, UpdateTypes.Program);
            Assert.Equal(UpdateResult.SuccessWithProgramUpdateAvailable, Item(events, UpdateEvent.CollectingProgramInfoSuccess).Result);
            var downloaded = Item(events, UpdateEvent.CompletedDownloadingProgramUpdate);
            Assert.Equal(UpdateResult.Success, downloaded.Result);
            Assert.Equal(Path.Combine(facilitator.ProgramPath, "setup.zip"), downloaded.Item);
            Assert.Equal("installer", File.ReadAllText(downloaded.Item));
            Assert.Equal(UpdateEvent.UpdateCompleted, events.Last().Event);

            var running = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version("0.0.0.0");
            ServerFile("Sollavo/Core/AvailableVersions.xml", AvailableVersions(running.ToString()));
            events = Run(facilitator, UpdateTypes.Program);
            Assert.Equal(UpdateResult.Success, Item(events, UpdateEvent.CollectingProgramInfoSuccess).Result);
            Assert.DoesNotContain(events, e => e.Event == UpdateEvent.StartDownloadingProgramUpdate);
        }

        static byte[] Zip(string entryName, string content)
        {
            // The archive is disposed before ToArray so that its central directory has been
            // written into the stream. The writer is disposed first, which closes the entry.
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry(entryName).Open()))
                    writer.Write(content);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Builds the local file name for a 2023 master with the same formatter the storage uses,
        /// so the assertions match the real naming.
        /// </summary>
        static string LocalMaster(string name, int version) =>
            StorageFormMasterIdFormatter.Default.Format(FormMasterId.Create(2023, name, null, version)) + ".sfsfmz";

        [Fact]
        public void FormsUpdate_ManifestIsComparedAndNewAndChangedMastersAreDownloadedAndLogged()
        {
            ServerFile("IF.mft", "Year,Type,ServerFileName,ServerPath,Version\r\n2023,FRMFT,IF.frm,Forms2023,3\r\n");
            var manifestZip = Path.Combine(_serverFolder, "Forms2023", "IF.frm.full.zip.00003");
            Directory.CreateDirectory(Path.GetDirectoryName(manifestZip));
            // The server lists W2 rev 3, K1 rev 1 and 1040 rev 2, while locally there are W2 v1
            // and 1040 v2. W2 is therefore changed, K1 is new and 1040 is equal, which gives the
            // two chosen items asserted below.
            File.WriteAllBytes(manifestZip, Zip("IF.frm.full.00003", "MasterName,LatestRev\r\nW2,3\r\nK1,1\r\n1040,2\r\n"));
            ServerFile("Forms2023/Revisions/W/W2.sfsfmz.0003", "W2 master v3");
            ServerFile("Forms2023/Revisions/K/K1.sfsfmz.0001", "K1 master v1");
            var latest = Path.Combine(Assets, "2023", "Masters", "Latest");
            Directory.CreateDirectory(latest);
            File.WriteAllText(Path.Combine(latest, LocalMaster("W2", 1)), "W2 master v1");
            File.WriteAllText(Path.Combine(latest, LocalMaster("1040", 2)), "1040 master v2");

            var accessor = Accessor();
            var monitor = new LocalManifestChangeMonitor();
            // Shares the facilitator's accessor and monitor, so after the run it reads the
            // manifest version the update saved.
            var manifestServer = new ManifestServer("2023", "IF.mft", accessor, monitor);
            var changed = 0;
            monitor.ManifestChanged.Subscribe(_ => changed++);

            var events = Run(Facilitator(_server, accessor, monitor), UpdateTypes.Forms);

            Assert.Equal(UpdateResult.Success, Item(events, UpdateEvent.ConnectManifestSuccess).Result);
            Assert.Equal(2, Item(events, UpdateEvent.UpdateItemsChosen).Count);
            Assert.Equal(1, changed);
            // The expected 3 is the Version column of the 2023 FRMFT row in IF.mft.
            Assert.Equal(3, manifestServer.FormMasterMetadataLocalVersion());
            Assert.Equal("W2 master v3", File.ReadAllText(Path.Combine(latest, LocalMaster("W2", 3))));
            Assert.Equal("K1 master v1", File.ReadAllText(Path.Combine(latest, LocalMaster("K1", 1))));
            Assert.False(File.Exists(Path.Combine(latest, LocalMaster("1040", 3))));

            var log = new FileBasedUpdateLogManager(UpdateLogs).GetLog(DateTime.Today).Items;
            // Sorted so the check does not depend on the order in which the downloads were logged.
            Assert.Equal(new[] { "K1/1", "W2/3" }, log.Select(e => e.FormName + "/" + e.FormVersion).OrderBy(n => n));
            Assert.All(log, e => { Assert.Equal("Success", e.Downloaded); Assert.Equal("Success", e.Processed); });
        }

        [Fact]
        public void FormsUpdate_UnreachableServerIsLoggedAndReported()
        {
            // Nothing listens on a freshly released port, so the connection to the manifest fails.
            var events = Run(Facilitator("http://127.0.0.1:" + ClosedPort() + "/", Accessor(), new LocalManifestChangeMonitor()), UpdateTypes.Forms);

            Assert.Equal(UpdateResult.ResponseErr, Item(events, UpdateEvent.ConnectManifestSuccess).Result);
            Assert.DoesNotContain(events, e => e.Event == UpdateEvent.DownloadItemStarted);
            Assert.Equal(UpdateEvent.UpdateCompleted, events.Last().Event);
            var entry = Assert.Single(new FileBasedUpdateLogManager(UpdateLogs).GetLog(DateTime.Today).Items);
            Assert.Equal("IF.mft", entry.Name);
            Assert.Equal("ResponseErr", entry.Downloaded);
        }

        [Fact]
        public void UpdateLog_IsReadBackUnderADayFirstCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-GB");
                // Day 14 cannot be read as a month, so reading the log back month-first under
                // en-GB would not give this value.
                var completed = new DateTime(2023, 12, 14, 8, 30, 0);
                var log = new FileBasedUpdateLogManager(UpdateLogs);
                log["f1040"] = new UpdateLogEntry { UpdateId = Guid.NewGuid(), Name = "f1040", TimeCompleted = completed };
                log.MergeOrAdd();

                var entry = Assert.Single(new FileBasedUpdateLogManager(UpdateLogs).GetLog(DateTime.Today).Items);
                Assert.Equal(completed, entry.TimeCompleted);
            }
            finally
            {
                // Restores the thread's culture so later tests run under the original one.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Calls the delegate at once on the reporting thread. Progress&lt;T&gt; would instead post
        /// to a captured context or to the pool, so events could arrive after Run has returned.
        /// </summary>
        class DirectProgress<T> : IProgress<T>
        {
            readonly Action<T> _report;
            public DirectProgress(Action<T> report) { _report = report; }
            public void Report(T value) { _report(value); }
        }
    }
}
