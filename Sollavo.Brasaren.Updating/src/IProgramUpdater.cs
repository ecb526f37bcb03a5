/*
 * Contract for checking whether a program update exists and then fetching it. The parameters the
 * check fills in are passed to the fetch, which reports the update's name.
 */
using System;
using System.Threading;
using Sollavo.Runtime.Download;

namespace Sollavo.Brasaren.Updating
{
    public interface IProgramUpdater
    {
        bool IsProgramUpdateAvailable(out ProgramUpdaterParameters updateParams, CancellationToken cancellationToken, IProgress<DownloadEventArgs> progress = null);

        bool GetProgram(ProgramUpdaterParameters updateParams, CancellationToken cancellationToken, out string updateName, IProgress<DownloadEventArgs> progress = null);
    }
}
