/*
 * Maps a file name to a Stream for the caller to use.
 */
using System.IO;

namespace Sollavo.IntelliForms.ProfileImports
{
    public interface IExportStreamResolver
    {
        Stream GetStream(string fileName);
    }
}
