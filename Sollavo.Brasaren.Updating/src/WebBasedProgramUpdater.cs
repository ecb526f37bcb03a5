/*
 * Decides whether a newer program build is offered and downloads it into a fixed folder.
 * IsProgramUpdateAvailable reads a dynamic feature object from the provider, compares its version
 * with the running version and, on success, fills ProgramUpdaterParameters with an absolute URL.
 * Either GetProgram overload then saves that URL's file name under the folder given to the
 * constructor. The running version comes from the constructor argument or, when that is null, from
 * the lazily computed product version.
 */
using Sollavo.Brasaren.Updating.SmartFeatures;
using Sollavo.Infrastructure.Utilities;
using Sollavo.Runtime.Download;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;

namespace Sollavo.Brasaren.Updating
{
    public class WebBasedProgramUpdater : IProgramUpdater
    {
        private readonly string _path;
        private readonly ISmartFeaturesProvider _smartFeaturesProvider;
        private readonly Version _currentVersion;
        public WebBasedProgramUpdater(string path, ISmartFeaturesProvider smartFeaturesProvider, Version currentVersion = null)
        {
            _currentVersion = currentVersion ?? ProductVersion.Value;
            _path = path;
            _smartFeaturesProvider = smartFeaturesProvider;
        }

        public bool IsProgramUpdateAvailable(out ProgramUpdaterParameters updateParams, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null)
        {
            // The out parameter is assigned first, so every early return leaves callers an empty
            // URL rather than null.
            updateParams = new ProgramUpdaterParameters { UpdateUrl = string.Empty };
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            var smartFeatures = _smartFeaturesProvider.GetFeatures().Result;
            if (smartFeatures == null)
            {
                return false;
            }

            if (!Dynamics.HasProperty(smartFeatures, "updateAvailable"))
            {
                return false;
            }

            if (!Dynamics.HasProperty(smartFeatures.updateAvailable, "url"))
            {
                return false;
            }

            if (!Dynamics.HasProperty(smartFeatures.updateAvailable, "version"))
            {
                return false;
            }

            // The feature object is dynamic, so a member that exists but has the wrong type fails
            // only when cast below and throws RuntimeBinderException.
            try
            {
                if (!Version.TryParse((string)smartFeatures.updateAvailable.version, out var availableVersion))
                {
                    return false;
                }
                // Version compares component by component, so "1.2.10" beats a current 1.2.3. An
                // unset component counts as lower, so "1.2" is below 1.2.0 and gets no update.
                if (availableVersion <= _currentVersion)
                {
                    return false;
                }

                updateParams.UpdateUrl = (string)smartFeatures.updateAvailable.url;
                var uriOk = Uri.IsWellFormedUriString(updateParams.UpdateUrl, UriKind.Absolute);
                if (!uriOk)
                {
                    // A rejected URL is cleared so callers never receive a value that failed
                    // validation.
                    updateParams.UpdateUrl = string.Empty;
                }
                return uriOk;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                Gibraltar.Agent.Log.Warning(ex, "WebBasedProgramUpdater", "GetAvailableVersion", "Could not get features");
                return false;
            }
        }

        public bool GetProgram(string updateUrl, CancellationToken cancellationToken, out string updateName, IProgress<DownloadEventArgs> progress = null)
        {
            updateName = Path.GetFileName(updateUrl);
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            var agentKey = 2023.ToString(CultureInfo.InvariantCulture);

            if (string.IsNullOrEmpty(updateName))
            {
                return false;
            }

            var item = new DownloadItem(updateUrl, Path.Combine(_path, updateName), DownloadCheckType.None)
            {
                Name = updateName
            };
            var download = new DownloadProcessor(null, agentKey);
            download.DownloadItemDirect(item, progress);
            // Success depends only on the result the processor records on the item, not on any
            // return value from the call.
            return item.Result == DownloadResult.Success;
        }

        /// <summary>
        /// Same download as the string overload, with the URL taken from the parameters that
        /// IsProgramUpdateAvailable filled in.
        /// </summary>
        public bool GetProgram(ProgramUpdaterParameters updateParams, CancellationToken cancellationToken, out string updateName, IProgress<DownloadEventArgs> progress = null)
        {
            updateName = Path.GetFileName(updateParams.UpdateUrl);
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            var agentKey = 2023.ToString(CultureInfo.InvariantCulture);

            if (string.IsNullOrEmpty(updateName))
            {
                return false;
            }

            var item = new DownloadItem(updateParams.UpdateUrl, Path.Combine(_path, updateName), DownloadCheckType.None)
            {
                Name = updateName
            };
            var download = new DownloadProcessor(null, agentKey);
            download.DownloadItemDirect(item, progress);

            return item.Result == DownloadResult.Success;
        }

        /// <summary>
        /// Built once, on first use, and read only when the constructor gets no version.
        /// </summary>
        private static readonly Lazy<Version> ProductVersion = new Lazy<Version>(() =>
        {
            // GetEntryAssembly can return null, for example under some hosts, so the executing
            // assembly serves as a fallback.
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var version = FileVersionInfo.GetVersionInfo(assembly.Location);
            // Product versions with suffixes such as "1.2.3-beta" fail TryParse, and the assembly
            // version is used instead.
            if (Version.TryParse(version.ProductVersion, out var actualVersion))
            {
                return actualVersion;
            }

            return assembly.GetName().Version;
        });
    }
}
