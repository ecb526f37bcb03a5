/*
 * Asynchronous contract for writing form descriptors of one profile type to a caller-supplied
 * stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Sollavo.IntelliForms.Forms.Storage;

namespace Sollavo.IntelliForms.ProfileImports
{
    public interface IProfileExporter
    {
        /// <summary>
        /// headersAndCells pairs two strings per entry, and the returned Task finishes when writing
        /// ends.
        /// </summary>
        Task WriteProfiles(Stream stream, string profileType, System.Tuple<string, string>[] headersAndCells,
            IEnumerable<IFormDescriptor> items);
    }
}
