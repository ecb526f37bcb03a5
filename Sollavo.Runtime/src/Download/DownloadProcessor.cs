/*
 * Downloads a batch of items from an ordered server list into local files, with optional CRC-32
 * checks and unzipping. DownloadAll fills a blocking queue, closes it to adding, fetches the
 * servers for the year, and starts up to three workers running StartDownloading. Each worker takes
 * items and tries servers in order until one succeeds, following fallback items on not-found and
 * retrying once on a bad checksum. Response-error counts per server are shared under a lock. When
 * the internet looks down or no server has tries left, CheckIfBailNeeded drains the queue and sets
 * _bailing so a timer aborts requests already in flight.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Sollavo.Core.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Runtime.Download
{
    public class DownloadProcessor
    {
        static readonly ILog _logger = LogFactory.Create(LogTypes.Trace);
        /// <summary>
        /// DownloadAll calls CompleteAdding on this queue, and Add throws after that, so each
        /// instance can take only one batch.
        /// </summary>
        readonly BlockingCollection<DownloadItem> _downloadItems = new BlockingCollection<DownloadItem>();
        /// <summary>
        /// Maps a server prefix to its count of ResponseErr results. It is read and written only
        /// while holding a lock on the dictionary itself.
        /// </summary>
        readonly IDictionary<string, int> _serverErrors = new Dictionary<string, int>();
        readonly IServerInfo _serverInfo;
        readonly string _year;

        IEnumerable<string> _servers;
        CancellationToken _cancellationToken;
        IProgress<DownloadEventArgs> _progress;
        int _totalItems;
        /// <summary>
        /// Raised with Interlocked by the workers and by the bail drain. CheckIfDownloadComplete
        /// compares it with _totalItems.
        /// </summary>
        int _finishedItems;
        const int MaxTasks = 3;
        /// <summary>
        /// StartDownloading still tries a server whose count is 6, because it checks &lt;= 6.
        /// CheckIfBailNeeded, which checks &lt; 6, no longer counts that server as having tries
        /// left.
        /// </summary>
        const int MaxResponseErrorsAllowed = 6;
        /// <summary>
        /// Set by CheckIfBailNeeded and polled by the timer in DownloadItem, which aborts the
        /// current request.
        /// </summary>
        bool _bailing;
        /// <summary>
        /// Once a probe fails this stays false, so later reads skip the network probe for the rest
        /// of this instance's life.
        /// </summary>
        bool _isInternetAvailable = true;

        /// <summary>
        /// Milliseconds applied to each WebRequest. The default 20000 gives 20 seconds.
        /// </summary>
        public int Timeout;

        public DownloadProcessor(IServerInfo serverInfo, string year)
        {
            _serverInfo = serverInfo;
            _year = year;
            Timeout = 20000;
        }

        /// <summary>
        /// Runs on the caller's thread without the queue. The server prefix is empty, so ServerItem
        /// must be a full URL. There is one retry on BadChecksum, and started/completed are
        /// reported whatever the result.
        /// </summary>
        public void DownloadItemDirect(DownloadItem downloadItem, IProgress<DownloadEventArgs> progress = null)
        {
            _progress = progress;
            ReportProgress(DownloadEvent.DownloadStarted);
            DownloadItem("", downloadItem);
            if (downloadItem.Result == DownloadResult.BadChecksum)
            {
                // Retry download once
                DownloadItem("", downloadItem);
            }
            ReportProgress(DownloadEvent.DownloadCompleted);
        }

        public bool IsCancellationRequested { get { return _cancellationToken.IsCancellationRequested; } }

        /// <summary>
        /// Run the various download Tasks (firehoses) for the downloads in the download queue.
        /// Any existing downloads will be handled before these new downloads.
        /// </summary>
        /// <returns>The Task for each started firehose.</returns>
        public IEnumerable<Task> DownloadAllAsync(IEnumerable<DownloadItem> downloadItems, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null)
        {
            return DownloadAll(downloadItems, cancellationToken, progress, true);
        }

        /// <summary>
        /// Synchronous version of DownloadAllAsync
        /// </summary>
        public void DownloadAll(IEnumerable<DownloadItem> downloadItems, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null)
        {
            DownloadAll(downloadItems, cancellationToken, progress, false);
        }

        /// <summary>
        /// downloadItems is enumerated more than once (Count, foreach, Count again), so it must
        /// give the same items each time.
        /// </summary>
        IEnumerable<Task> DownloadAll(IEnumerable<DownloadItem> downloadItems, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress, bool async)
        {
            _cancellationToken = cancellationToken;
            _progress = progress;
            _totalItems = downloadItems.Count();

            foreach (var downloadItem in downloadItems)
            {
                _downloadItems.Add(downloadItem);
            }
            // With adding completed, Take on an empty queue throws instead of blocking, and the
            // workers rely on that to finish.
            _downloadItems.CompleteAdding();
            _servers = _serverInfo.Servers(_year);

            if ((_servers == null) || _servers.IsEmpty())
            {
                throw new Exception("Update Server is not configured properly for updating.");
            }

            ReportProgress(DownloadEvent.DownloadStarted);
            List<Task> downloads = new List<Task>();

            var scheduler = TaskScheduler.Default;

            // The worker count is min(3, item count); for example, 2 items give 2 workers. With 0
            // items no task starts, so DownloadCompleted is never reported.
            for (int i = 0; i < Math.Min(MaxTasks, downloadItems.Count()); i++)
            {
                // If the token is already cancelled, StartDownloading never runs. The ContinueWith
                // still runs, because its default options fire on any completion.
                var task =
                    Task.Factory.StartNew(StartDownloading, _cancellationToken,
                        TaskCreationOptions.None, scheduler).ContinueWith(obj =>
                        {
                            CheckIfDownloadComplete();
                        }
                        , scheduler);
                downloads.Add(task);
            }
            // The async form hands back the worker tasks. The sync form blocks until all of them
            // end and returns null.
            if (async)
            {
                return downloads;
            }
            Task.WaitAll(downloads.ToArray());
            return null;
        }

        void CheckIfDownloadComplete()
        {
            if (_finishedItems == _totalItems)
            {
                ReportProgress(DownloadEvent.DownloadCompleted);
            }
        }

        void StartDownloading()
        {
            while (_downloadItems.Count > 0)
            {
                // On cancellation the worker reports DownloadAborted and exits. The finally makes
                // sure that report is sent even if the preceding call throws.
                if (IsCancellationRequested)
                {
                    try
                    {
                        _downloadItems.TakeLast(_downloadItems.Count);
                    }
                    finally
                    {
                        ReportProgress(DownloadEvent.DownloadAborted);
                    }
                    return;
                }
                DownloadItem item;
                try
                {
                    // Another worker, or the bail drain, can empty the queue between the Count
                    // check and Take. Take then throws, item stays null, and the loop checks
                    // again.
                    item = _downloadItems.Take();
                }
                catch (Exception)
                {
                    item = null;
                }

                if (item != null)
                {
                    // Starting at Failed means that if every server is skipped for having too many
                    // errors, the item ends as Failed.
                    item.Result = DownloadResult.Failed;
                    for (int i = 0; i < _servers.Count() && (item.Result != DownloadResult.Success); i++)
                    {
                        var server = _servers.ElementAt(i);
                        if (ServerErrors(server) <= MaxResponseErrorsAllowed)
                        {
                            DownloadItem(server, item);
                            DownloadItem innerItem;
                            // DownloadItem has already downloaded the fallbacks itself through
                            // recursion. This walks item down to the last fallback whose result
                            // isn't NotFound, and from here on the checksum retry, error counting,
                            // progress and SetCompleted apply to that fallback.
                            while (item.Result == DownloadResult.NotFound && ((innerItem = item.FallbackItem) != null))
                            {
                                item = innerItem;
                            }
                            if (item.Result == DownloadResult.BadChecksum)
                            {
                                DownloadItem(_servers.ElementAt(i), item); // Retry download on checksum failure
                            }
                            // Only ResponseErr is counted against the server; NotFound, IoErr and
                            // BadChecksum are not.
                            CheckDownloadResult(server, item);
                            // if first server failed due to network connectivity do not try another server as it will fail as well
                            if (item.Result == DownloadResult.ResponseErr && (i+1)<_servers.Count() && !IsInternetAvailable)
                            {
                                // This stops at the first ResponseErr when more servers remain but
                                // the internet probe fails, since they would fail the same way.
                                break;
                            }
                        }
                    }

                    ReportProgress(DownloadEvent.DownloadItem, item);
                    item.SetCompleted();
                    Interlocked.Increment(ref _finishedItems);
                    // Runs after the item is counted, so a drain it triggers completes only the
                    // items still queued.
                    CheckIfBailNeeded(item.Result);
                }
            }
        }

        /// <summary>
        /// The URL is the server prefix joined directly to ServerItem. WebRequest.Create picks the
        /// HTTP or FTP request type from the scheme. The outcome goes into item.Result.
        /// </summary>
        void DownloadItem(string server, DownloadItem item)
        {
            WebRequest request;
            try
            {
                request = WebRequest.Create(server + item.ServerItem);
                request.Timeout = Timeout;
            }
            catch (Exception exception)
            {
                _logger.Error("Error: Connection to server: {0} caused exception: {1}", server, exception.Message);
                // Failures while creating the request are split into two results:
                // InvalidUriSecurity for a SecurityException and InvalidUri for anything else.
                if (exception is SecurityException)
                {
                    item.Result = DownloadResult.InvalidUriSecurity;
                }
                else
                {
                    item.Result = DownloadResult.InvalidUri;
                }
                return;
            }

            // The timer fires at once and then every 2000 ms for as long as the request is active.
            // Once another worker sets _bailing, it aborts the request so GetResponse or the read
            // stops with an exception. The timer is disposed when the block ends.
            using (new Timer((t) =>
            {
                if (_bailing)
                {
                    request.Abort();
                }
            }, null, 0, 2000))
            {
                WebResponse response = null;
                try
                {
                    response = request.GetResponse();
                }
                catch (WebException exception)
                {
                    _logger.Error("Error: Requesting item: {1} from server: {0} caused exception: {2}", server, item.ServerItem, exception.Message);
                    // ResponseErr is the default. Only HTTP 404, or an FTP file-unavailable
                    // status, turns it into NotFound and starts the fallback download from the
                    // same server.
                    item.Result = DownloadResult.ResponseErr;
                    if (request is HttpWebRequest)
                    {
                        var errorResponse = exception.Response as HttpWebResponse;
                        if ((errorResponse != null) && (errorResponse.StatusCode == HttpStatusCode.NotFound))
                        {
                            item.Result = DownloadResult.NotFound;
                            if (item.FallbackItem != null)
                            {
                                DownloadItem(server, item.FallbackItem);
                            }
                        }
                    }
                    else
                    {
                        // For non-HTTP requests that aren't FTP this cast yields null, so the
                        // result stays ResponseErr.
                        var errorResponse = exception.Response as FtpWebResponse;
                        if ((errorResponse != null) &&
                            (errorResponse.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable))
                        {
                            item.Result = DownloadResult.NotFound;
                            if (item.FallbackItem != null)
                            {
                                DownloadItem(server, item.FallbackItem);
                            }
                        }
                    }

                    return;
                }
                catch (Exception exception)
                {
                    _logger.Error("Error: Requesting item: {1} from server: {0} caused exception: {2}", server, item.ServerItem, exception.Message);
                    item.Result = DownloadResult.ResponseErr;
                    return;
                }

                if (response == null)
                {
                    item.Result = DownloadResult.ResponseErr;
                    return;
                }

                using (Stream stream = response.GetResponseStream())
                {
                    if (stream == null)
                    {
                        item.Result = DownloadResult.ResponseErr;
                        return;
                    }
                    uint checksum;
                    // A failed write gives IoErr. CheckSum 0 means no CRC is computed or compared,
                    // giving Success. Otherwise the result is BadChecksum unless the computed CRC
                    // equals CheckSum.
                    item.Result = WriteResponseToFile(stream, item.LocalItem, item.CheckSum != 0, out checksum)
                                                ? (item.CheckSum != 0) && (item.CheckSum != checksum) ? DownloadResult.BadChecksum : DownloadResult.Success
                                                : DownloadResult.IoErr;
                }
                response.Close();
                // Only successful downloads are unzipped. An IOException gives IoErr and any other
                // exception gives Failed, and in both cases the downloaded file stays on disk.
                if (item.Result == DownloadResult.Success)
                {
                    try
                    {
                        UnzipItem(item);
                    }
                    catch (IOException exception)
                    {
                        item.Result = DownloadResult.IoErr;
                        _logger.Error(
                            "Error: Unzipping item: {1} from server: {0} caused I/O exception: {2}",
                            server, item.ServerItem, exception.Message);
                    }
                    catch (Exception exception)
                    {
                        item.Result = DownloadResult.Failed;
                        _logger.Error(
                            "Error: Unzipping item: {1} from server: {0} caused exception: {2}",
                            server, item.ServerItem, exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Data goes to filename plus ".partialdownload" and is moved into place only after the
        /// stream is fully read, so the final name appears only for a complete file. Returns false
        /// on any exception.
        /// </summary>
        static bool WriteResponseToFile(Stream stream, string filename, bool calcCheckSum, out uint checksum)
        {
            bool result = true;
            checksum = 0;
            string partialFilename = filename + ".partialdownload";
            try
            {
                Crc32 crc32 = new Crc32();
                bool partial = false;
                FileInfo producedFile = new FileInfo(filename);
                // A missing directory is created, and there are then no old files to clear.
                // Otherwise an existing target is deleted, because File.Move fails if the
                // destination exists.
                if (!producedFile.Directory.Exists)
                {
                    producedFile.Directory.Create();
                }
                else
                {
                    if (producedFile.Exists)
                    {
                        producedFile.IsReadOnly = false;
                        producedFile.Delete();
                    }

                    var partialFile = new FileInfo(partialFilename);
                    if (partialFile.Exists)
                    {
                        // The read-only flag is cleared so that FileMode.Create can overwrite a
                        // partial file left from an earlier attempt.
                        partialFile.IsReadOnly = false;
                    }
                }
                using (var responseStream = new FileStream(partialFilename, FileMode.Create))
                {
                    var buffer = new byte[0x10000];
                    int read;

                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (calcCheckSum)
                        {
                            // The first chunk passes partial=false and restarts the CRC, and later
                            // chunks continue it. After each chunk, checksum holds the finished
                            // CRC of everything read so far; for an empty stream it stays 0.
                            checksum = crc32.From(buffer, read, partial);
                            partial = true;
                        }
                        responseStream.Write(buffer, 0, read);
                    }
                }
                File.Move(partialFilename, filename);
            }
            catch (Exception)
            {
                // If cleanup fails, the failure is ignored so the download is still reported as a
                // write failure.
                try
                {
                    File.Delete(partialFilename);
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch (Exception)
                {
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A server with no errors recorded yet reads as 0.
        /// </summary>
        int ServerErrors(string server)
        {
            int count;
            lock (_serverErrors)
            {
                _serverErrors.TryGetValue(server, out count);
            }
            return count;
        }

        void CheckDownloadResult(string server, DownloadItem item)
        {
            if (item.Result == DownloadResult.ResponseErr)
            {
                int count;
                lock (_serverErrors)
                {
                    _serverErrors.TryGetValue(server, out count);
                    _serverErrors[server] = ++count;
                }
            }
        }

        /// <summary>
        /// While the cached flag is true, each read does a fresh network probe. After one failure
        /// the probing stops.
        /// </summary>
        bool IsInternetAvailable
        {
            get
            {
                if (_isInternetAvailable)
                {
                    _isInternetAvailable = Connectivity.IsInternetAvailable;
                }
                return _isInternetAvailable;
            }
        }

        /// <summary>
        /// Downloading continues if the internet is reachable and some server has fewer than 6
        /// errors; the probe runs only after a ResponseErr. Example: two servers at 6 errors each
        /// cause a bail even while the network is up. A bail marks every item still queued as
        /// ResponseErr, completes it and counts it as finished.
        /// </summary>
        void CheckIfBailNeeded(DownloadResult result)
        {
            // after first network error for a file check if Internet is avaliable.
            // We assume that network is unavailable if then we DO NOT try other servers 
            // and mark all the files as failed
            bool networkIsAvaliable = true;
            if (result == DownloadResult.ResponseErr)
            {
                networkIsAvaliable = IsInternetAvailable;
            }
            // we have to decide whether we should continue download or fail on check that some of servers has sufficiant reties.
            if (networkIsAvaliable && _servers.Any(server => ServerErrors(server) < MaxResponseErrorsAllowed))
            {
                return;
            }

            _bailing = true;
            while (_downloadItems.Count > 0)
            {
                DownloadItem item;
                try
                {
                    item = _downloadItems.Take();
                }
                catch (Exception)
                {
                    item = null;
                }
                if (item != null)
                {
                    item.Result = DownloadResult.ResponseErr;
                    item.SetCompleted();
                    Interlocked.Increment(ref _finishedItems);
                }
            }
        }

        /// <summary>
        /// Nothing is extracted when UnzipLocation is null. Otherwise the downloaded file at
        /// LocalItem is extracted there.
        /// </summary>
        static void UnzipItem(DownloadItem item)
        {
            if (item.UnzipLocation != null)
            {
                new FastZip().ExtractZip(item.LocalItem, item.UnzipLocation, "");
            }
        }

        void ReportProgress(DownloadEvent evt, DownloadItem item = null)
        {
            // Copied to a local first, because DownloadItemDirect or DownloadAll may replace
            // _progress while workers are reporting.
            var progress = _progress;
            if (progress == null)
            {
                return;
            }
            var eventArgs = new DownloadEventArgs(evt, item);
            progress.Report(eventArgs);
        }
    }
}
