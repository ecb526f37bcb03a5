using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Utilities.Archiver.Zip;

namespace Sollavo.Taxes.ElectronicFiling.ZipArchiver
{
    /// <summary>
    /// ZipArchiveExtractor
    /// </summary>
    public class ZipArchiveExtractor : IZipArchiveExtractor
    {
        private List<string> archiveEntryFileNames;
        /// <summary>
        /// Lookups ignore case under the current culture; two entries whose names differ only by
        /// case make Add throw.
        /// </summary>
        private Dictionary<string, MemoryStream> archiveEntryDictionary = new Dictionary<string, MemoryStream>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archiveStream">archiveStream</param>
        public ZipArchiveExtractor(Stream archiveStream)
        {
            this.archiveEntryFileNames = new List<string>();
            // Every entry is read into memory up front, so later lookups work even after the
            // source stream is gone.
            ArchiveEntryCollectionZip archiveCollection = new ArchiveEntryCollectionZip {Archive = archiveStream};

            // read entry from the archive, by name, into a memory stream, to avoid index of range exception
            foreach (var archiveEntry in archiveCollection)
            {
                var archiveEntryStream = new MemoryStream();
                archiveEntry.Read(archiveEntryStream);
                this.archiveEntryFileNames.Add(archiveEntry.Name);
                this.archiveEntryDictionary.Add(archiveEntry.Name, archiveEntryStream);
            }
        }

        /// <summary>
        /// Returns ArchiveEntryFileNames
        /// </summary>
        public List<string> ArchiveEntryFileNames
        {
            get { return this.archiveEntryFileNames; }
        }

        /// <summary>
        /// Get a file from the archive into a byte array.
        /// </summary>
        /// <param name="filename">filename</param>
        /// <returns>Returns a file from the archive into a byte[]</returns>
        public byte[] GetFileBytes(string filename)
        {
            // A missing name throws FileNotFoundException from GetFileStream.
            var stream = this.GetFileStream(filename);
            var bytes = new byte[stream.Length];
            // GetFileStream resets the position to zero, so this reads the whole entry.
            stream.Read(bytes, 0, (int)stream.Length);
            return bytes;
        }

        /// <summary>
        /// Get a file from the archive as a stream.
        /// </summary>
        /// <param name="filename">filename</param>
        /// <returns>Returns a file from the archive as a stream</returns>
        public Stream GetFileStream(string filename)
        {
            // avoid index of range exception by reading entry from the archive by name into a memory stream
            try
            {
                // The same MemoryStream is handed out on every call, so callers share one position
                // and disposing it breaks later reads.
                var stream = this.archiveEntryDictionary[filename];
                stream.Position = 0;
                return stream; // to prevent leak, we MUST NOT close this in our catch block
            }
            catch (Exception e)
            {
                //Format File Not Found Exception English description
                throw new FileNotFoundException(string.Format("File not found in archive: {0}", filename), e);
            }
        }
    }
}
