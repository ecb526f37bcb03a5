using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Utilities.Archiver.Zip
{
    /// <summary>
    /// Writes a zip archive into a stream, one entry per Add; Close finishes the archive and leaves
    /// the stream open.
    /// </summary>
    public class ArchiveBuilderZip
    {
        private readonly ZipOutputStream zipOutput;

        public ArchiveBuilderZip(Stream archive)
        {
            if (archive == null)
            {
                throw new ArgumentNullException("archive");
            }

            this.zipOutput = new ZipOutputStream(archive) { IsStreamOwner = false };
        }

        public void Add(string filename, Stream stream)
        {
            var entry = new ZipEntry(ZipEntry.CleanName(filename)) { DateTime = DateTime.Now };
            this.zipOutput.PutNextEntry(entry);
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            stream.CopyTo(this.zipOutput);
            this.zipOutput.CloseEntry();
        }

        public void Close()
        {
            this.zipOutput.Finish();
            this.zipOutput.Close();
        }
    }
}
