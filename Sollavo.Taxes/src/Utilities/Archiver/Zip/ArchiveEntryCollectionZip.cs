using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Sollavo.Utilities.Archiver.Zip
{
    /// <summary>
    /// The file entries of the zip archive in Archive, in archive order.
    /// </summary>
    public class ArchiveEntryCollectionZip : IEnumerable<ArchiveEntryZip>
    {
        public Stream Archive { get; set; }

        public IEnumerator<ArchiveEntryZip> GetEnumerator()
        {
            var zipFile = new ZipFile(this.Archive, true);
            foreach (ZipEntry entry in zipFile)
            {
                if (entry.IsFile)
                {
                    yield return new ArchiveEntryZip(zipFile, entry);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// One file entry of a zip archive.
    /// </summary>
    public class ArchiveEntryZip
    {
        private readonly ZipFile zipFile;
        private readonly ZipEntry entry;

        internal ArchiveEntryZip(ZipFile zipFile, ZipEntry entry)
        {
            this.zipFile = zipFile;
            this.entry = entry;
        }

        public string Name
        {
            get { return this.entry.Name; }
        }

        /// <summary>Copies the entry's uncompressed content into the given stream.</summary>
        public void Read(Stream destination)
        {
            using (var input = this.zipFile.GetInputStream(this.entry))
            {
                input.CopyTo(destination);
            }
        }
    }
}
