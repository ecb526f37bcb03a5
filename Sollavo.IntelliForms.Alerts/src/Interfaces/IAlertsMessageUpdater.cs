/*
 * Source of the downloaded alerts data as a stream, with a version string.
 */
using System.IO;
using System.Threading.Tasks;

namespace Sollavo.Intelliforms.Alerts.Interfaces
{
    public interface IAlertsMessageUpdater
    {
        /// <summary>
        /// A null result means nothing was fetched, and startup then skips the version check.
        /// </summary>
        Task<Stream> GetAlertsAsync();
        string Version { get; set; }
    }
}
