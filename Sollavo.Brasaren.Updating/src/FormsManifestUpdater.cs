using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests.App;

using SollavoLog=Gibraltar.Agent.Log;

namespace Sollavo.Brasaren.Updating
{
    public class FormsManifestUpdater
    {
        #region Fields

        private readonly IServerInfo _serverInfo;
        private readonly string _year;
        private readonly string _manifestsPath; // where do we store downloaded forms manifests locally?
        private readonly IDataAccessor _accessor;

        #endregion

        #region Construction and destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormsManifestUpdater(IServerInfo serverInfo, string year, string manifestsPath, IDataAccessor accessor)
        {
            _serverInfo = serverInfo;
            _year = year;
            _manifestsPath = manifestsPath;
            _accessor = accessor;
            // Full manifests are the default. This switches the names to ".full.zip." and
            // ".full.".
            UseFullManifests = true;
        }

        #endregion

        public bool UseFullManifests { get; set; }

        public UpdateResult GetLatest(IStoredItemDescriptor manifestInfo, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null)
        {
            var manifestMetadata = manifestInfo.Metadata;
            var manifestName = manifestMetadata[AppManifestMetadata.ServerFileName].AsString;
            var version = manifestMetadata[AppManifestMetadata.Version].AsInt32;
            var downloadManifestName = GetManifestName(manifestName, true, version);
            var manifestZipName = GetManifestName(manifestName, false, version);
            var serverPath = manifestMetadata[AppManifestMetadata.ServerPath].AsString;
            // GetTempFileName creates an empty file, so the download target exists before the
            // download starts.
            var downloadToLocation = Path.GetTempFileName();
            var tempPath = Path.GetTempPath();
            // The archive must unpack to this name in the temp folder, because the existence check
            // below looks only there.
            var unzippedLocation = Path.Combine(tempPath, manifestZipName);

            var downloadItem = new DownloadItem(serverPath + "/" + downloadManifestName, downloadToLocation, 0)
            { UnzipLocation = tempPath };

            var downloadItems = new[] { downloadItem };

            var downloader = new DownloadProcessor(_serverInfo, _year);
            downloader.DownloadAll(downloadItems, cancellationToken, progress);

            // we just downloaded a form file; lets process it
            if (downloadItem.Result == DownloadResult.Success)
            {
                // no longer needed. Used to be the zip
                File.Delete(downloadToLocation);

                // A successful download whose archive lacked the expected file is reported as
                // UnzipFailure.
                if (!File.Exists(unzippedLocation))
                {
                    return UpdateItem.FromDownloadResult(DownloadResult.UnzipFailure);
                }

                var newManifestBytes = File.ReadAllBytes(unzippedLocation);
                var commitBinaryData = new UnversionedBinaryData(Path.Combine(_manifestsPath, manifestZipName), newManifestBytes);
                _accessor.Save(commitBinaryData);

                File.Delete(unzippedLocation);

                /* we have just downloaded the new forms manifest and stored it.
                 * if it's newer than any files there, delete the old ones.*/
                CleanupManifestFiles(downloadManifestName, version);
            }

            return UpdateItem.FromDownloadResult(downloadItem.Result);
        }

        /// <summary>
        /// Name "fm", version 42, full manifests: zipped "fm.full.zip.00042", unzipped
        /// "fm.full.00042". Otherwise "fm.zip.00042" and "fm.00042". Versions pad to five digits,
        /// and larger ones keep all their digits.
        /// </summary>
        private string GetManifestName(string manifestName, bool zipped, int version)
        {
            var extension = UseFullManifests ? (zipped ? ".full.zip." : ".full.") : (zipped ? ".zip." : ".");
            return manifestName + extension + version.ToString("00000");
        }

        /// <summary>
        /// Cleans up older stored manifest files, keeping only the most recent ones
        /// </summary>
        private void CleanupManifestFiles(string latestManifestName, int versionThreshold)
        {
            var periodPosition = latestManifestName.IndexOf('.');
            if (periodPosition <= 0) { return; } // should really never happen but just in case...

            // The prefix runs up to and including the first dot, e.g. "fm." from
            // "fm.full.zip.00042", so every stored variant of the manifest is listed.
            var manifestPrefix = latestManifestName.Substring(0, periodPosition + 1);
            var manifestPath = Path.Combine(_manifestsPath, manifestPrefix).Replace('\\', '/');
            var manifestList = _accessor.List(manifestPath).Select(s => s.Id).ToList();

            var manifestNameAndVersion = new List<System.Tuple<string, int>>();

            foreach (var manifest in manifestList)
            {
                // The last extension, e.g. "00042", is taken as the version. Names whose last part
                // is not an integer are ignored.
                var extension = Path.GetExtension(manifest)?.Substring(1);
                if (extension == null) continue;
                
                if (int.TryParse(extension, out var fileVer))
                {
                    // Only strictly older versions are candidates, so the current version and any
                    // newer one are never deleted.
                    if (fileVer < versionThreshold)
                    { manifestNameAndVersion.Add(System.Tuple.Create(manifest, fileVer)); }
                }
            }

            // get every file name that isn't in the newest 10 so we will just purge the old ones
            // which means if for some reason you need to roll back you'll have the size of 10 manifests to choose from
            var manifestsToDelete = manifestNameAndVersion.OrderByDescending(x => x.Item2).Skip(9).Select(x => x.Item1);

            var undeletedFiles = new List<string>();
            foreach (var manifestFile in manifestsToDelete)
            {
                try
                {
                    // A failed delete is collected and the loop goes on with the rest.
                    _accessor.Delete<UnversionedBinaryData>(manifestFile);
                }
                catch (System.Exception)
                {
                    undeletedFiles.Add(manifestFile);
                }
            }

            if (undeletedFiles.Any())
            {
                // something is in the way on the deletion; the files are only logged, not treated as an error.
                SollavoLog.Information("MastersUpdate", "Failed to cleanup manifests", "The following manifest files could not be deleted: " + string.Join(System.Environment.NewLine, undeletedFiles));
            }
        }
    }
}
