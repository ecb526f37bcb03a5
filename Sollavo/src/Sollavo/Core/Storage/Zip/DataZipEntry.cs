/*
 * Pairs one SharpZipLib ZipEntry with the wrapper for its archive, reading the entry's content
 * into a byte array and writing bytes back as an archive update. Read and Write each open their
 * own context from ZipFileWrapper.Create and dispose it before returning, so no ZipFile is held
 * between calls.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Core.Storage.Zip
{
    public class DataZipEntry : IIdentifiable<string>
    {
        public DataZipEntry(ZipFileWrapper zfw, ZipEntry ze)
        {
            ZipFileWrapper = zfw;
            ZipEntry = ze;
        }

        public ZipFileWrapper ZipFileWrapper { get; private set; }
        public ZipEntry ZipEntry { get; set; }

        /// <summary>
        /// The entry's full name in the archive is the id; DataZipEntryContainerContent strips a
        /// suffix from it.
        /// </summary>
        public string Id => ZipEntry.Name;

        public byte[] Read()
        {
            using (var context = ZipFileWrapper.Create())
            {
                using (var stream = context.GetInputStream(ZipEntry))
                {
                    // The entry's recorded Size only sets the initial capacity of the buffer.
                    using (var memoryStream = new MemoryStream((int)ZipEntry.Size))
                    {
                        memoryStream.CopyFrom(stream);
                        return memoryStream.GetBytes();
                    }
                }
            }
        }

        public void Write(byte[] data)
        {
            using (var context = ZipFileWrapper.Create())
            {
                context.BeginUpdate();
                try
                {
                    // A null payload adds the entry itself with zero sizes instead of a data
                    // source; the early return still runs the finally, so the update is committed.
                    if (data == null)
                    {
                        ZipEntry.Size = 0;
                        ZipEntry.CompressedSize = 0;
                        context.Add(ZipEntry);
                        return;
                    }

                    context.Add(new DataZipEntryStaticDataSource(data), ZipEntry.Name);
                }
                finally
                {
                    context.CommitUpdate();
                }
            }
        }
    }
}
