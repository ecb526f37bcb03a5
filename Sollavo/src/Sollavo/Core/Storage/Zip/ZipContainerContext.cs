/*
 * Container context for one zip archive: it holds a wrapper for the archive path, reports that
 * path as its configuration, sets ".zip" as the output extension, and its Open and Close do
 * nothing.
 */
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Zip
{
    public class ZipContainerContext : ContainerContext
    {
        public ZipContainerContext(string zipPath)
        {
            ZipFileWrapper = new ZipFileWrapper(zipPath);
            OutputExtension = ".zip";
        }

        public ZipFileWrapper ZipFileWrapper { get; private set; }
        public override Variant Configuration => (Variant)ZipFileWrapper.ZipPath;
        public override void Open()
        {
            
        }

        public override void Close()
        {
        }

        public string OutputExtension { get; set; }

    }
}
