/*
 * Tests the download processor against a local HTTP server started for each test instance. The
 * constructor picks a free loopback port, starts an HttpListener on it and runs a background loop
 * that serves fixed bytes for one path and answers 404 for every other path. Each test downloads
 * into a fresh temporary folder, which Dispose removes after it closes the listener. The tests
 * cover a found file beside a missing one, a checksum mismatch, and a run cancelled before it
 * starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Tests.Modules;
using Sollavo.Runtime.Download;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Runtime.Structure
{
    /// <summary>
    /// DownloadProcessor takes its server from IServerInfo; here that setting points at a listener
    /// on 127.0.0.1 that serves one file.
    /// </summary>
    public class DownloadProcessorTests : IDisposable
    {
        /// <summary>
        /// The only content the server ever sends; the tests compare the downloaded file with it
        /// byte for byte.
        /// </summary>
        static readonly byte[] Content = Encoding.UTF8.GetBytes("forms manifest 2023");
        readonly HttpListener _listener = new HttpListener();
        readonly string _server;
        /// <summary>
        /// A folder named with a new GUID for each test instance, so download targets are never
        /// shared between tests.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "c026b-dl-" + Guid.NewGuid().ToString("N"));

        public DownloadProcessorTests()
        {
            // Binding to port 0 lets the system choose a free port, and the probe is stopped at
            // once so that HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(_server);
            _listener.Start();
            // Serve runs on a pool thread, where GetContext blocks until a request arrives.
            Task.Run(Serve);
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener in Dispose makes the blocked GetContext throw, and
                // returning here ends the loop.
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                // The item name "2023/manifest.txt" used by the tests, joined to the server URL,
                // arrives as this path.
                if (context.Request.Url.AbsolutePath == "/2023/manifest.txt")
                {
                    context.Response.OutputStream.Write(Content, 0, Content.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing the response sends it, which on the 404 branch means a response with no
                // body.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        [Fact]
        public void FetchesAFileFromTheServerAndReportsAMissingOne()
        {
            var found = new DownloadItem("2023/manifest.txt", Path.Combine(_folder, "manifest.txt"), DownloadCheckType.None);
            var missing = new DownloadItem("2023/absent.txt", Path.Combine(_folder, "absent.txt"), 0);

            // Both items go through one DownloadAll call: the missing one must end NotFound and
            // leave no file, and the found one must still succeed.
            new DownloadProcessor(new ServerList(_server), "2023").DownloadAll(new[] { found, missing }, CancellationToken.None);

            Assert.Equal(DownloadResult.Success, found.Result);
            Assert.Equal(Content, File.ReadAllBytes(found.LocalItem));
            Assert.Equal(DownloadResult.NotFound, missing.Result);
            Assert.False(File.Exists(missing.LocalItem));
        }

        [Fact]
        public void AChecksumThatDoesNotMatchIsReported()
        {
            // Here the item carries a full URL and is fetched with DownloadItemDirect, and 12345u
            // is a checksum that the served content must fail against.
            var item = new DownloadItem(_server + "2023/manifest.txt", Path.Combine(_folder, "manifest.txt"), 12345u);

            new DownloadProcessor(new ServerList(_server), "2023").DownloadItemDirect(item);

            Assert.Equal(DownloadResult.BadChecksum, item.Result);
        }

        [Fact]
        public void AnItemLeftUndownloadedByACancelIsNotReportedAsSuccess()
        {
            var item = new DownloadItem("2023/manifest.txt", Path.Combine(_folder, "manifest.txt"));

            // new CancellationToken(true) is already cancelled, so the item is never fetched and
            // must get neither a file nor a Success result.
            new DownloadProcessor(new ServerList(_server), "2023").DownloadAll(new[] { item }, new CancellationToken(true));

            Assert.False(File.Exists(item.LocalItem));
            Assert.NotEqual(DownloadResult.Success, item.Result);
        }
    }
}
