/*
 * Checks a server for a newer build of the running program and downloads it into a local folder.
 * IsProgramUpdateAvailable downloads AvailableVersions.xml from ServerProgramCoreFolder into
 * _path, reads the listed version, file name and optional redirect through GetAvailableVersion,
 * compares the version with the entry assembly and returns them as ProgramUpdaterParameters.
 * GetProgram takes those parameters: a non-blank redirect is downloaded through
 * GetProgramFromRedirect, otherwise the file is fetched from Core/version/file under the program
 * folder. The local target is checked to resolve inside _path before that download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

using Gibraltar.Agent;

using Sollavo.Core.Serialization;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Reports.Output.Files;
using SollavoLog=Gibraltar.Agent.Log;

namespace Sollavo.Brasaren.Updating
{
    /// <summary>
    /// Concrete implementation of IProgramUpdater.
    /// </summary>
    public class FileBasedProgramUpdater : IProgramUpdater
    { 
        private readonly IServerInfo _serverInfo;
        private readonly string _year;
        private readonly string _path;
        public string ServerProgramCoreFolder {get;}
        
        public FileBasedProgramUpdater(IServerInfo serverInfo, string year, string path, string serverProgramFolder = "Sollavo")
        {
            _serverInfo = serverInfo;
            _year = year;
            _path = path;
            // With the default folder name this is "Sollavo/Core/", the prefix of every server
            // path this class builds.
            ServerProgramCoreFolder = serverProgramFolder + "/Core/";
        }

        public bool IsProgramUpdateAvailable(out ProgramUpdaterParameters updateParams, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null)
        {
            var result = false;
            // These empty strings are what callers get when the versions file can't be downloaded,
            // so GetProgram never sees null parameter strings from this path.
            updateParams = new ProgramUpdaterParameters{	UpdateFileName = string.Empty,
                                                            UpdateRedirect = string.Empty,
                                                            UpdateVersion = string.Empty 
            };

            var downloadItems = new List<DownloadItem>();

            var downloadFromLocation = ServerProgramCoreFolder + "AvailableVersions.xml";
            var downloadToLocation = Path.Combine(_path, "AvailableVersions.xml");
            var availableVersionsItem = new DownloadItem(downloadFromLocation, downloadToLocation, 0);

            downloadItems.Add(availableVersionsItem);

            // Downloads the AvailableVersions.XML file, which tells us what version is out there.
            var downloader = new DownloadProcessor(_serverInfo, _year);
            downloader.DownloadAll(downloadItems, cancellationToken, progress);

            if (availableVersionsItem.Result == DownloadResult.Success)
            {
                var currentAssembly = Assembly.GetEntryAssembly();
                var currentVersion = currentAssembly == null 
                                        ? new Version("0.0.0.0") 
                                        : currentAssembly.GetName().Version;

                if (GetAvailableVersion(Path.Combine(_path, "AvailableVersions.xml"), 
                                        out var updateVersion, out var updateFileName, out var updateRedirect))
                {
                    if (new Version(updateVersion) > currentVersion)
                    { result = true; }
                }

                // Filled even when the listed version isn't newer, so the caller still sees what
                // the server lists.
                updateParams = new ProgramUpdaterParameters{ UpdateFileName = updateFileName,
                                                                UpdateRedirect = updateRedirect,
                                                                UpdateVersion = updateVersion 
                };
            }

            return result;
        }

        /// <summary>
        /// Opens the available versions xml and returns the best version to update to, as well as the 
        /// name of the zip file to download.
        /// </summary>
        /// <param name="updateRedirect">If this is populated the download step will download that update redirect in GetProgram and return right away</param>
        static bool GetAvailableVersion(string path, out string updateVersion, out string updateFileName,
                                        out string updateRedirect)
        {
            var result = false;

            try
            {
                updateVersion = "";
                updateFileName = "";
                updateRedirect = "";

                // A missing file leaves all three outputs empty and returns false.
                if (File.Exists(path))
                {
                    var availVersions = XElement.Load(path).Elements(XName.Get("Version")).Memoize();
                    if (availVersions.Any())
                    {
                        // Version and file name are the last colVersion and colLocation found
                        // across all Version elements, while the redirect comes only from the last
                        // Version element; if that element has no colLocation, the file name comes
                        // from an earlier one.
                        updateVersion = availVersions.Elements(XName.Get("colVersion")).Last().Value;
                        updateFileName = availVersions.Elements(XName.Get("colLocation")).Last().Value;
                        var redirects = availVersions.Last().Elements(XName.Get("colRedirect")).Memoize();
                        if (redirects.Any())
                        {
                            updateRedirect = redirects.Last().Value;
                        }
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or reading the XML, such as no colVersion element for
                // Last, resets the outputs and returns false, so the caller reports no update.
                updateVersion = "0.0.0.0";
                updateFileName = string.Empty;
                updateRedirect = string.Empty;
                SollavoLog.Warning(ex, LogWriteMode.Queued, nameof(FileBasedProgramUpdater), "GetAvailableVersion", "Could not get available version");
            }
            return result;
        }

        public bool GetProgram(ProgramUpdaterParameters updateParams, CancellationToken cancellationToken, out string updateName, IProgress<DownloadEventArgs> progress = null)
        {
            updateName = updateParams.UpdateFileName;

            // A non-blank redirect wins: the version and file name are not used and updateName
            // becomes the redirect's file name.
            if (updateParams.UpdateRedirect.IsNullOrWhiteSpace() == false)
            { return GetProgramFromRedirect(updateParams.UpdateRedirect, out updateName, progress); }
            
            /* "UpdateVersion" is the folder in the "Version" folder and the "UpdateFile" is the entire filename */
            var downloadItems = new List<DownloadItem>();

            // downloads a full program release
            var downloadFromLocation = ServerProgramCoreFolder + updateParams.UpdateVersion + "/" + updateParams.UpdateFileName;
            var downloadToLocation = Path.Combine(_path, updateParams.UpdateFileName);
            // A file name that resolves outside _path, such as one starting with "..\", makes this
            // return false without downloading.
            if (!IsWithinUpdateFolder(downloadToLocation))
            { return false; }

            var programItem = new DownloadItem(downloadFromLocation, downloadToLocation, 0)
            { Name = updateParams.UpdateFileName };
            
            downloadItems.Add(programItem);

            var downloader = new DownloadProcessor(_serverInfo, _year);
            downloader.DownloadAll(downloadItems, cancellationToken, progress);

            return programItem.Result == DownloadResult.Success;
        }

        private bool IsWithinUpdateFolder(string location)
        {
            // An empty _path means the current directory; the trailing separator stops a sibling
            // folder whose name merely starts with the same text from matching as a prefix.
            var baseFolder = Path.GetFullPath(string.IsNullOrEmpty(_path) ? "." : _path);
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            { baseFolder += Path.DirectorySeparatorChar; }

            var fullLocation = Path.GetFullPath(location);
            // The comparison ignores case, and the length check rejects a location equal to the
            // folder itself.
            return fullLocation.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase)
                   && fullLocation.Length > baseFolder.Length;
        }

        public bool GetProgramFromRedirect(string updateRedirect, out string updateName, IProgress<DownloadEventArgs> progress = null)
        {
            // The year comes from ReportingYear.CurrentYear rather than _year, and the processor
            // is built with null server info.
            var year = ReportingYear.CurrentYear.ToString();
            // Only the last path segment of the redirect is kept as the local name, for example a
            // redirect ending in "/builds/setup.zip" saves "setup.zip" in _path.
            updateName = Path.GetFileName(updateRedirect);

            var downloadToLocation = Path.Combine(_path, updateName);
            var programItem = new DownloadItem(updateRedirect, downloadToLocation, 0)
                                { Name = updateName};

            var downloader = new DownloadProcessor(null, year);
            downloader.DownloadItemDirect(programItem, progress);

            return programItem.Result == DownloadResult.Success;
        }
    }
}
