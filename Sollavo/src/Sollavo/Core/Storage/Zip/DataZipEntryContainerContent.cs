/*
 * Presents one zip entry as container content whose key is the entry name without its suffix, and
 * whose data passes through this container's Unfilter on read and Filter before write.
 */
using System;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.Zip
{
    public class DataZipEntryContainerContent : IContainerContentWithSource
    {
        private readonly DataZipEntry _zipEntry;
        private readonly IContainer _parent;
        private readonly Variant _sectionKey;
        private readonly string _suffix;

        public DataZipEntryContainerContent(IContainer parent, Variant sectionKey, DataZipEntry innerItem, string suffix)
        {
            _parent = parent;
            _sectionKey = sectionKey;
            _zipEntry = innerItem;
            _suffix = suffix;
        }

        public ZipFileWrapper ZipFileWrapper => _zipEntry.ZipFileWrapper;

        /// <summary>
        /// Example: with suffix ".xml", entry "item1.xml" gives the key (section key,
        /// FilenameToVariant of "item1"); a name lacking the suffix makes RemoveSuffix throw.
        /// </summary>
        public ContainerKey Id => ContainerKey.Create(_sectionKey, FileNameConverter.FilenameToVariant(RemoveSuffix(_suffix, _zipEntry.Id)));

        public IContainer Parent => _parent;
        public string SourceLocation => _zipEntry.ZipFileWrapper.ZipPath;

        public byte[] ReadData()
        {
            return this.Unfilter(_zipEntry.Read());
        }

        public void WriteData(byte[] data)
        {
            _zipEntry.Write(this.Filter(data));
        }

        /// <summary>
        /// A null or empty suffix returns id unchanged; otherwise String.EndsWith compares
        /// culture-sensitively, and a missing suffix throws ArgumentOutOfRangeException instead of
        /// returning id.
        /// </summary>
        public static string RemoveSuffix(string suffix, string id)
        {
            if (string.IsNullOrEmpty(suffix)) return id;
            if (id.EndsWith(suffix))
                return id.Substring(0, id.Length - suffix.Length);

            throw new ArgumentOutOfRangeException("id", "Expected the id to have suffix");
        }
    }
}
