using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sollavo.Brasaren.Updating;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Manifests.App;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Updating
{
    /// <summary>
    /// The update server is an outside server: a listener on 127.0.0.1 serves its files from a
    /// folder, and the server setting the downloader reads points at it.
    /// </summary>
    public class UpdateJobsTests : IDisposable
    {
        class LocalServerInfo : IServerInfo
        {
            readonly string _server;
            public LocalServerInfo(string server) { _server = server; }
            public IEnumerable<string> Servers(string year) { return new[] { _server }; }
            public string Server(string year, string type) { return _server; }
        }

        readonly HttpListener _listener = new HttpListener();
        readonly string _server;
        readonly string _serverFolder = Path.Combine(Path.GetTempPath(), "upd2-srv-" + Guid.NewGuid().ToString("N"));
        readonly string _local = Path.Combine(Path.GetTempPath(), "upd2-local-" + Guid.NewGuid().ToString("N"));

        public UpdateJobsTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_server);
            _listener.Start();
            Task.Run(Serve);
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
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

        [Fact]
        public void ProgramUpdate_NewerVersionIsFoundAndDownloaded_EqualOneIsNot()
        {
            ServerFile("Sollavo/Core/AvailableVersions.xml", AvailableVersions("999.0.0.0"));
            ServerFile("Sollavo/Core/999.0.0.0/setup.zip", "installer");
            var updater = new FileBasedProgramUpdater(new LocalServerInfo(_server), "2023", _local);

            Assert.True(updater.IsProgramUpdateAvailable(out var parameters, CancellationToken.None));
            Assert.Equal("999.0.0.0", parameters.UpdateVersion);
            Assert.True(updater.GetProgram(parameters, CancellationToken.None, out var name));
            Assert.Equal("installer", File.ReadAllText(Path.Combine(_local, name)));

            var running = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version("0.0.0.0");
            ServerFile("Sollavo/Core/AvailableVersions.xml", AvailableVersions(running.ToString()));
            Assert.False(updater.IsProgramUpdateAvailable(out _, CancellationToken.None));
        }

        [Fact]
        public void FormsUpdate_NewMastersAreDownloadedAndTheDaysLogRecordsThem()
        {
            ServerFile("Forms2023/Revisions/W/W2.sfsfmz.0003", "W2 master v3");
            var metadata = new DictionaryMetadata();
            metadata.SetValue(AppManifestMetadata.ServerPath, Variant.Create("Forms2023"));
            var manifestRecord = new StoredItemDescriptor(Variant.Create("FRMFT"), metadata);
            var masters = Path.Combine(_local, "Masters");
            var ids = new[] { new UpdateFormMasterId(FormMasterId.Create(2023, "W2", null, 3), false, true) };

            var downloads = new List<DownloadItem>();
            new FormsUpdater(new LocalServerInfo(_server), "2023", masters)
                .GetForms(manifestRecord, ids, CancellationToken.None, new BlockingCollection<string>(),
                          new DirectProgress(e => { if (e.Event == DownloadEvent.DownloadItem) lock (downloads) downloads.Add(e.Item); }));

            Assert.Equal("W2 master v3", File.ReadAllText(Path.Combine(masters, "W2.sfsfmz.0003")));

            var logs = Path.Combine(_local, "UpdateLogs", "2023");
            var log = new FileBasedUpdateLogManager(logs);
            foreach (var item in downloads)
            {
                var info = UpdateFileInfo.GetUpdateFileInfo(item.LocalItem);
                log[item.Name] = new UpdateLogEntry { UpdateId = Guid.NewGuid(), Name = item.Name, FormName = info.MasterName,
                                                      FormVersion = info.Version.ToString(), Downloaded = item.Result.ToString() };
            }
            log.MergeOrAdd();

            var entry = Assert.Single(new FileBasedUpdateLogManager(logs).GetLog(DateTime.Today).Items);
            Assert.Equal("W2", entry.FormName);
            Assert.Equal("3", entry.FormVersion);
            Assert.Equal("Success", entry.Downloaded);
        }

        class DirectProgress : IProgress<DownloadEventArgs>
        {
            readonly Action<DownloadEventArgs> _report;
            public DirectProgress(Action<DownloadEventArgs> report) { _report = report; }
            public void Report(DownloadEventArgs value) { _report(value); }
        }
    }
}
