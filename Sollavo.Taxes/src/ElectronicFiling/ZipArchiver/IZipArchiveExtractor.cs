/*
 * Reads one named entry out of an archive, as bytes or as a stream.
 */
using System.IO;

namespace Sollavo.Taxes.ElectronicFiling.ZipArchiver
{
    public interface IZipArchiveExtractor
    {
        byte[] GetFileBytes(string filename);

        Stream GetFileStream(string filename);
    }
}
