/*
 * Presents one file in a folder as a piece of container content. Its key is built from a section
 * key and the file name, with a suffix removed and escaping undone. Its bytes pass through
 * ContainerContentExtension on every read and write. Before each write, an optional callback
 * receives the full path of the file about to be overwritten.
 */
using System;
using System.IO;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage.Query;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.FileSystem
{
    public class DataFileContainerContent : IContainerContentWithSource
    {
        private readonly DataFile _file;
        private readonly IContainer _parent;
        /// <summary>
        /// Becomes the item type of the key built in Id, while the file name supplies the item id.
        /// </summary>
        private readonly Variant _sectionKey;
        private readonly string _suffix;
        private readonly Func<string, bool> _onWriteAction;

        public DataFileContainerContent(IContainer parent, Variant sectionKey, DataFile innerItem, string suffix, Func<string, bool> onWriteAction)
        {
            _parent = parent;
            _sectionKey = sectionKey;
            _file = innerItem;
            _suffix = suffix;
            _onWriteAction = onWriteAction;
        }

        /// <summary>
        /// With suffix ".dat" and file name "a#047b.dat", the suffix is removed to give "a#047b",
        /// which unescapes to the item id "a/b".
        /// </summary>
        public ContainerKey Id { get { return ContainerKey.Create(_sectionKey, FileNameConverter.FilenameToVariant(RemoveSuffix(_suffix, _file.Id))); } }

        public IContainer Parent { get { return _parent; } }

        public byte[] ReadData()
        {
            return ContainerContentExtension.Unfilter(this, _file.Read());
        }

        private void CallOnWrite(string filename)
        {
            // Runs only for a file that already exists, so content whose file has not been created
            // yet does not trigger it; the callback's bool result is discarded.
            if (_onWriteAction != null && File.Exists(filename))
            {
                _onWriteAction(filename);
            }
        }

        public void WriteData(byte[] data)
        {
            // The callback runs before Write truncates the file, so it can still see the old
            // contents.
            CallOnWrite(_file.FileInfo.FullName);
            _file.Write(ContainerContentExtension.Filter(this, data));
        }

        public string SourceLocation { get { return _file.FileInfo.FullName; } }

        /// <summary>
        /// A null or empty suffix returns the id unchanged; an id lacking the suffix throws instead
        /// of being passed through.
        /// </summary>
        public static string RemoveSuffix(string suffix, string id)
        {
            if (string.IsNullOrEmpty(suffix))
            {
                return id;
            }
            if (id.EndsWith(suffix))
            {
                return id.Substring(0, id.Length - suffix.Length);
            }
            throw new ArgumentOutOfRangeException("id", "Expected the id to have suffix");
        }
    }
}
