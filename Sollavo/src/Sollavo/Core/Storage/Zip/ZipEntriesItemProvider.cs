using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Storage.Zip
{
    /// <summary>
    /// The files directly inside one folder of a zip file (not those of its subfolders). An item's
    /// key is its full entry name, e.g. "Formsets/abc" in folder "Formsets"; a key given without
    /// the folder ("abc") is taken as inside the folder. Each change is committed to the zip file
    /// at once.
    /// </summary>
    public class ZipEntriesItemProvider : IItemProvider<string, DataZipEntry>
    {
        private readonly ZipFileWrapper _zipFileWrapper;
        private readonly string _prefix;

        public ZipEntriesItemProvider(ZipFileWrapper zipFileWrapper, string folder)
        {
            _zipFileWrapper = zipFileWrapper;
            Folder = (folder ?? string.Empty).TrimEnd('/');
            _prefix = Folder.Length == 0 ? string.Empty : Folder + "/";
        }

        public string Folder { get; private set; }

        public int Count
        {
            get { return Items.Count(); }
        }

        public IEnumerable<DataZipEntry> Items
        {
            get { return Entries().Where(IsListed).Select(e => new DataZipEntry(_zipFileWrapper, e)).ToList(); }
        }

        public IEnumerable<DataZipEntry> SortedItems
        {
            get { return Items.OrderBy(i => i.Id, StringComparer.Ordinal); }
        }

        public DataZipEntry GetItem(string key)
        {
            var entry = FindEntry(FullName(key));
            return entry == null ? null : new DataZipEntry(_zipFileWrapper, entry);
        }

        /// <summary>
        /// A missing item is created as an empty entry.
        /// </summary>
        public DataZipEntry GetOrCreateItem(string key, out bool created)
        {
            var name = FullName(key);
            var entry = FindEntry(name);
            if (entry != null)
            {
                created = false;
                return new DataZipEntry(_zipFileWrapper, entry);
            }

            created = true;
            var item = new DataZipEntry(_zipFileWrapper, new ZipEntry(name));
            item.Write(new byte[0]);
            item.ZipEntry = FindEntry(name) ?? item.ZipEntry;
            return item;
        }

        /// <summary>
        /// Moves the entry's data to the new name; false when the old entry is missing or the new
        /// one exists already.
        /// </summary>
        public bool ChangeKey(string oldKey, string newKey)
        {
            var oldName = FullName(oldKey);
            var newName = FullName(newKey);
            var old = FindEntry(oldName);
            if (old == null || FindEntry(newName) != null)
                return false;

            var data = new DataZipEntry(_zipFileWrapper, old).Read();
            using (var zip = _zipFileWrapper.Create())
            {
                zip.BeginUpdate();
                try
                {
                    zip.Add(new DataZipEntryStaticDataSource(data), newName);
                    zip.Delete(oldName);
                }
                finally
                {
                    zip.CommitUpdate();
                }
            }
            return true;
        }

        public bool Delete(string key)
        {
            var name = FullName(key);
            if (FindEntry(name) == null)
                return false;

            using (var zip = _zipFileWrapper.Create())
            {
                zip.BeginUpdate();
                try
                {
                    zip.Delete(name);
                }
                finally
                {
                    zip.CommitUpdate();
                }
            }
            return true;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// A file entry directly in the folder.
        /// </summary>
        protected virtual bool IsListed(ZipEntry entry)
        {
            if (!entry.IsFile || !entry.Name.StartsWith(_prefix, StringComparison.Ordinal))
                return false;

            var rest = entry.Name.Substring(_prefix.Length);
            return rest.Length > 0 && rest.IndexOf('/') < 0;
        }

        /// <summary>
        /// The entry name of a key: the key itself when it already starts with the folder.
        /// </summary>
        protected virtual string FullName(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            return _prefix.Length > 0 && key.StartsWith(_prefix, StringComparison.Ordinal) ? key : _prefix + key;
        }

        private ZipEntry FindEntry(string name)
        {
            return Entries().FirstOrDefault(e => e.IsFile && e.Name == name);
        }

        private List<ZipEntry> Entries()
        {
            if (!File.Exists(_zipFileWrapper.ZipPath) || new FileInfo(_zipFileWrapper.ZipPath).Length == 0)
                return new List<ZipEntry>();

            using (var zip = _zipFileWrapper.Create())
                return zip.Cast<ZipEntry>().ToList();
        }
    }
}
