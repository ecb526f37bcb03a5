/*
 * Checks whether a file exists and picks a PDF file name from a default.
 */
namespace Sollavo.Runtime.Printing.Services
{
    public interface IFileSystem
    {
        bool FileExists(string file);
        string GetPdfFileName(string defaultFileName);
    }
}
