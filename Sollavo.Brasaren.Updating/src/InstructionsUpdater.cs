/*
 * Builds one download item per requested form instruction file and passes the whole batch to a
 * DownloadProcessor, which downloads and unzips into the configured folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Manifests.App;

namespace Sollavo.Brasaren.Updating
{
    public class InstructionsUpdater
    {
        private readonly IServerInfo _serverInfo;
        private readonly string _year;
        private readonly string _path;

        public InstructionsUpdater(IServerInfo serverInfo, string year, string path)
        {
            _serverInfo = serverInfo;
            _year = year;
            _path = path;
        }

        public string InstructionExtension => ".rzp.";

        public bool GetInstructions(IStoredItemDescriptor manifestInfo, IEnumerable<UpdateFormInstructionId> formIds, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null)
        {
            var downloads = new List<DownloadItem>();

            var path = manifestInfo.Metadata[AppManifestMetadata.ServerPath].AsString;
            foreach(var formId in formIds)
            {
                var version = formId.Id.Version.GetValueOrDefault();
                // Form name, extension and version padded to four digits; name AB with version 7
                // gives AB.rzp.0007, and a missing version gives 0000.
                var fileName = formId.Id.Name + InstructionExtension + version.ToString("0000");
                // Server files sit under Original in a folder named by the form name's first
                // character. An absent or empty checksum becomes 0; any other value must parse as
                // an unsigned integer, or Parse throws.
                var item = new DownloadItem(
                    $"{path}/Original/{formId.Id.Name.First()}/{fileName}",
                    Path.Combine(_path, fileName),
                    formId.CheckSum == null || formId.CheckSum.AsString.IsNullOrEmpty() ? 0 : uint.Parse(formId.CheckSum.AsString))
                {
                    Name = fileName,
                    UnzipLocation = _path
                };
                downloads.Add(item);
            }

            //  Actually do the downloading/processing
            var downloadProcessor = new DownloadProcessor(_serverInfo, _year);
            downloadProcessor.DownloadAll(downloads, cancellationToken, progress);
            // Returns true whenever DownloadAll returns without throwing.
            return true;
        }
    }
}
