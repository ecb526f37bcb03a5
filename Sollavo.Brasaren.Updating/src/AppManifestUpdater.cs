/*
 * Downloads an app manifest from the server into a temp file and hands back its bytes, decides
 * whether a working manifest record is newer than the copy held in local storage, and commits new
 * bytes to that stored copy. The stored copy lives at one key built from the year and manifest
 * name; GetItemDescriptor reads it, parses it as a CSV manifest repository and picks the record
 * for a type and the year, while CommitRecord overwrites it and notifies the change monitor. The
 * version check and the commit are separate calls: CommitRecord compares nothing. The server info
 * is the only mutable state and is read afresh by each download.
 */
using System;
using System.IO;
using System.Threading;

using Gibraltar.Agent;

using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Serialization;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Manifests.App.Storage.Csv;

namespace Sollavo.Brasaren.Updating
{
    using Sollavo.Runtime.Download;
    using Sollavo.Runtime.Structure.Manifests;
    using Sollavo.Runtime.Structure.Manifests.App;

    public class AppManifestUpdater
    {
        /// <summary>
        /// Not readonly because UpdateServerInfo replaces it; each download builds a new
        /// DownloadProcessor from the current value, so a replacement affects only later calls.
        /// </summary>
        private IServerInfo _serverInfo;
        private readonly string _year;
        private readonly string _manifestName;
        private readonly string _permanentPath;
        private readonly IDataAccessor _accessor;
        private readonly IManifestChangeMonitor _manifestMonitor;

        #region Construction and destruction

        public AppManifestUpdater(IServerInfo serverInfo, string year, string manifestName,
                                  IDataAccessor accessor, IManifestChangeMonitor manifestMonitor)
        {
            _serverInfo = serverInfo;
            _year = year;
            _manifestName = manifestName;
            // With year y and manifest name m the stored copy is at Assets/y/Manifests/m;
            // GetRecord, IsNewerManifestAvailable and CommitRecord all read or write this one key.
            _permanentPath = "Assets/{0}/Manifests/{1}".FormatWith(year, manifestName);
            _accessor = accessor;
            _manifestMonitor = manifestMonitor;
        }

        #endregion

        #region Methods

        public IStoredItemDescriptor GetRecord(string type)
        {
            return GetItemDescriptor(_permanentPath, type);
        }

        public bool IsNewerManifestAvailable(IStoredItemDescriptor workingDescriptor)
        {
            // The working record's Type metadata selects which record of the stored manifest it is
            // compared against.
            var desiredType = workingDescriptor.Metadata[AppManifestMetadata.Type].AsString;

            var permanentDescriptor = GetItemDescriptor(_permanentPath, desiredType);

            // A null stored descriptor, as GetItemDescriptor returns when nothing is stored at the
            // permanent path, counts as newer, so the first manifest is committed.
            if (permanentDescriptor == null) { return true; }

            // Strictly greater, so equal versions report no update; the comparison is decimal, so
            // version 1.10 is 1.1 and is older than 1.9.
            return (workingDescriptor.Metadata[AppManifestMetadata.Version].AsDecimal >
                    permanentDescriptor.Metadata[AppManifestMetadata.Version].AsDecimal);
        }

        private IStoredItemDescriptor GetItemDescriptor(string path, string type)
        {
            var manifestBytes = GetManifestBytes(path);
            if (manifestBytes == null) { return null; }

            // The repository is disposed as soon as the single record has been looked up.
            using (var manifestRepo = CsvAppManifestRepository.FromBytes(manifestBytes))
            { return manifestRepo.GetRecord(type, _year); }
        }

        private byte[] GetManifestBytes(string path)
        {
            var data = _accessor.Load<UnversionedBinaryData>(path);
            // Null data from the accessor becomes null bytes, which GetItemDescriptor treats as
            // nothing stored.
            return data == null ? null : data.Bytes;
        }

        public UpdateResult GetLatest(CancellationToken cancellationToken, out byte[] workingManifestBytes, IProgress<DownloadEventArgs> progress = null)
        {
            // The GUID suffix gives every call its own temp file name, so repeated calls don't
            // overwrite each other's download.
            var tempFile = $"{_manifestName}.{Guid.NewGuid()}";
            var tempPath = Path.GetTempPath();
            var downloadToLocation = Path.Combine(tempPath, tempFile);

            // tempPath is where the file will download to....
            var downloadItem = new DownloadItem(_manifestName, downloadToLocation, 0);
            var downloadItems = new[] { downloadItem };

            var downloader = new DownloadProcessor(_serverInfo, _year);
            downloader.DownloadAll(downloadItems, cancellationToken, progress);

            var result = UpdateItem.FromDownloadResult(downloadItem.Result);

            // The out bytes stay null unless the download succeeded, so callers must check the
            // result before using them.
            workingManifestBytes = null;

            if (downloadItem.Result == DownloadResult.Success)
            {
                workingManifestBytes = File.ReadAllBytes(downloadToLocation);
                try
                {
                    // A failed delete is only logged; the bytes are already read, so the result is
                    // unchanged.
                    File.Delete(downloadToLocation);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex, GetType().FullName, "Unable to Delete", "Unable to delete the temp file {0}", tempFile);
                }
            }

            return result;
        }

        [Obsolete("This overload should not be used; it has been left here for compatibility with existing tests.")]
        public UpdateResult GetLatest(CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null)
            => GetLatest(cancellationToken, out _, progress);

        /// <summary>
        /// Looks for the redirect file and puts its path into the out variable. Has to download it, or the absence of the file would cause a 404 error in the log.
        /// </summary>
        public UpdateResult GetRedirect(CancellationToken cancellationToken, out string redirectDest, IProgress<DownloadEventArgs> progress = null)
        {
            // Stays empty unless the download succeeds; on success it holds the local temp path of
            // the downloaded file, not its contents.
            redirectDest = "";
            var downloadFromLocation = "DLSvrCon.redirect";
            var tempPath = Path.GetTempPath();
            // Every call downloads to the same fixed name in the temp folder and leaves the file
            // there for the caller to read through redirectDest.
            var downloadToLocation = Path.Combine(tempPath, downloadFromLocation);
            var redirectItem = new DownloadItem(downloadFromLocation, downloadToLocation, 0);
            var downloadItems = new[] { redirectItem };

            var downloader = new DownloadProcessor(_serverInfo, _year);
            downloader.DownloadAll(downloadItems, cancellationToken, progress);

            if (redirectItem.Result == DownloadResult.Success)
            { redirectDest = downloadToLocation; }

            return UpdateItem.FromDownloadResult(redirectItem.Result);
        }

        public bool CommitRecord(byte[] workingManifestBytes)
        {
            var commitBinaryData =
                new UnversionedBinaryData(_permanentPath, workingManifestBytes);
            var result = _accessor.Save(commitBinaryData);
            // The monitor is notified whatever Save returns.
            _manifestMonitor.NotifyManifestChanged();
            return result;
        }

        public void UpdateServerInfo(IServerInfo formServerInfo)
        {
            _serverInfo = formServerInfo;
        }

        #endregion
    }
}
