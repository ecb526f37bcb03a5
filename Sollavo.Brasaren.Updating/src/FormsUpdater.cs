using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Sollavo.Core.Storage;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests.App;

namespace Sollavo.Brasaren.Updating
{
#pragma warning disable 618 // calls to Obsolete methods
    /// <summary>
    /// Encapsulates all the logic for the forms update.
    /// </summary>
    public class FormsUpdater
    {
        #region Fields

        private readonly IServerInfo _serverInfo;
        private readonly string _year;
        private readonly string _path;

        #endregion
        #region Construction and destruction

        /// <summary>
        /// Creates a new forms updater.
        /// </summary>
        /// <param name="serverInfo">Needed by the DownloadProcessor to ensure the correct server endpoint is used.</param>
        /// <param name="year">Determines which year folder to look in on the server and 
        /// which form file extension to use.</param>
        /// <param name="path">The path where form files are stored.</param>
        public FormsUpdater(IServerInfo serverInfo, string year, string path)
        {
            _serverInfo = serverInfo;
            _year = year;
            _path = path;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Variable to determine file extension.
        /// </summary>
        public string FormExtension
        {
            get
            {
                /* BRASAREN version 2011 and above use sfsfmz, versions under that use something fancier 
                 * (masters.szp as the file name for the tyear 2010 forms set, 
                 * masters.2.szp for example (with .2. representing the year) for 2009, etc).*/
                return int.Parse(_year) >= 2011 ? ".sfsfmz." : ".szp.";
            }
        }

        #endregion

        /// <summary>
        /// This is the actual client for the forms update.
        /// </summary>
        public bool GetForms(IStoredItemDescriptor manifestInfo, IEnumerable<UpdateFormMasterId> formIds,
                                CancellationToken cancellationToken, BlockingCollection<string> updateFilePaths,
                                IProgress<DownloadEventArgs> progress = null, bool fullLatest = true)
        {
            #region Download loop
            var downloadItems = new List<DownloadItem>();

            // gotten from the forms manifest
            var manifestMetadata = manifestInfo.Metadata;
            var serverPath = manifestMetadata[AppManifestMetadata.ServerPath].AsString;

            var downloadProcessor = new DownloadProcessor(_serverInfo, _year);

            var extension = FormExtension;

            // The doubled braces survive this format, giving "{0}.sfspmz.{1}_{2}". It is later
            // filled with form name, from and to versions, e.g. "ab.sfspmz.0003_0004".
            var incFileFormat = "{{0}}{0}.{{1}}_{{2}}".FormatWith(".sfspmz");

            // If looking for this key, returns null. Then config.BoolTryParse returns false.
            var downloadPatches = false;
            // Patches stay off unless DownloadPatches is present and parses as true. An unparsable
            // value leaves false.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DownloadPatches"))
                bool.TryParse(ConfigurationManager.AppSettings["DownloadPatches"], out downloadPatches);

            foreach (var formId in formIds)
            {
                var formName = formId.Id.Name;
                // A missing version becomes 0, giving "0000" in file names.
                var formVersionNumber = formId.Id.Version.GetValueOrDefault();
                var formVersion = formVersionNumber.ToString("0000");

                // Gives "serverPath/{0}/c/{1}", where c is the form name's first character, so an
                // empty name throws. {0} later takes Original, Revisions or IncRevisions, and {1}
                // the file name.
                var serverFormPath = "{0}/{{0}}/{1}/{{1}}".FormatWith(serverPath, formName[0]);

                var fileName = formName + extension + formVersion;
                     
                if (formId.IsOriginalVersion)
                {
                    /* this is a special version of the file that just has "Original/" and the entire filename at the end. 
                     * The rest looks the same as a normal Masters update (under else)*/
                    var invariantServerFormPath = serverFormPath.FormatWith("Original", fileName);
                    var invariantLocalFormPath = Path.Combine(_path, fileName);

                    var fileItem = new DownloadItem(invariantServerFormPath, invariantLocalFormPath, 0) { Name = fileName };
                    downloadItems.Add(fileItem);
                }
                else
                {
                    /* Forms have different revisions in this path instead of incrementals being in it.
                        * This is because there are so many confusing incrementals and it's 
                        * much simpler to just do a full download for these few files*/
                    var invariantServerFormPath = serverFormPath.FormatWith("Revisions", fileName);
                    var invariantLocalFormPath = Path.Combine(_path, fileName);
                    var fileItem = new DownloadItem(invariantServerFormPath, invariantLocalFormPath, 0) { Name = fileName };

                    if (downloadPatches)
                    {
                        // One patch per step from the client's version to the target: 3 to 5 gives
                        // 0003_0004 and 0004_0005. If the client is at or above the target, none
                        // is queued.
                        for (var i = formId.CurrentVersion; i < formVersionNumber; i++)
                        {
                            var fromVersion = i.ToString("0000");
                            var toVersion = (i + 1).ToString("0000");
                            var fileNameInc = incFileFormat.FormatWith(formName, fromVersion, toVersion);
                            var serverIncPath = serverFormPath.FormatWith("IncRevisions", fileNameInc);
                            var localIncPath = Path.Combine(_path, fileNameInc);

                            var incFileItem = new DownloadItem(serverIncPath, localIncPath, 0) { Name = fileNameInc };

                            // this incremental depends upon the client's version
                            if (i == formId.CurrentVersion && (formId.FullDownload && fullLatest) == false && ObliteratedMasters.WasObliterated(formId.Id.Name) == false)
                            {
                                // and if it fails, we can just download the full file instead
                                incFileItem.FallbackItem = fileItem;
                            }
                            downloadItems.Add(incFileItem);
                        }

                        // The full file is queued as well when a full download is requested or the
                        // master was obliterated.
                        if ((formId.FullDownload && fullLatest) || ObliteratedMasters.WasObliterated(formId.Id.Name))
                        {
                            // replace or Add the item to the list of items to download
                            downloadItems.Add(fileItem);
                        }
                    }
                    else
                    {
                        // replace or Add the item to the list of items to download
                        downloadItems.Add(fileItem);
                    }

                }

            }
            #endregion
            #region Processing

            // Items are grouped by Name up to the first dot, i.e. the form name, so a form's full
            // file and its patches share one group.
            var groups = downloadItems
                .GroupBy(downloadItem => downloadItem.Name.Split('.')[0])
                .Select(g => g.Select(i => i.CompletionTask));

            // A group's local paths are added only after all its downloads finish. If any of them
            // faults, WhenAll throws and none of that group's paths are added. These tasks are not
            // awaited, so additions may come after GetForms returns.
            foreach (var group in groups)
            {
                // Justification: Taken from MS solution to ensure we can wait for all tasks to complete
                #pragma warning disable CS4014
                Task.Run(async () =>
                {
                    // Wait for all paths to complete
                    await Task.WhenAll(group);
                
                    // Enumerate after completion so we have access to task results
                    group.Select(t => t.Result.LocalItem).ForEach(updateFilePaths.Add);
                });
                #pragma warning restore CS4014
            }

            downloadProcessor.DownloadAll(downloadItems, cancellationToken, progress);

            #endregion

            // Always true. Download outcomes reach the caller only through updateFilePaths.
            return true;
        }
    }
#pragma warning restore 618

}
