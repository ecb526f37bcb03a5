using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Storage.Zip
{
    /// <summary>
    /// The folders directly inside one folder of a zip file, whether the zip holds an entry for
    /// the folder itself or only entries below it. A folder's key is its full path without the
    /// closing '/', e.g. "Formsets/abc"; a key given without the parent folder is taken as inside
    /// it. Each change is committed to the zip file at once.
    /// </summary>
    public class ZipFoldersItemProvider : IItemProvider<string, ZipFolderData>
    {
        private readonly ZipFileWrapper _zipFileWrapper;
        private readonly string _prefix;

        public ZipFoldersItemProvider(ZipFileWrapper zipFileWrapper, string folder)
        {
            _zipFileWrapper = zipFileWrapper;
            Folder = (folder ?? string.Empty).TrimEnd('/');
            _prefix = Folder.Length == 0 ? string.Empty : Folder + "/";
        }

        public string Folder { get; private set; }

        public int Count
        {
            get { return FolderPaths().Count; }
        }

        public IEnumerable<ZipFolderData> Items
        {
            get { return FolderPaths().Select(p => new ZipFolderData(_zipFileWrapper, p + "/")).ToList(); }
        }

        public IEnumerable<ZipFolderData> SortedItems
        {
            get { return Items.OrderBy(i => i.Id, StringComparer.Ordinal); }
        }

        public ZipFolderData GetItem(string key)
        {
            var path = FullPath(key);
            return FolderPaths().Contains(path) ? new ZipFolderData(_zipFileWrapper, path + "/") : null;
        }

        /// <summary>
        /// A missing folder is created as a directory entry.
        /// </summary>
        public ZipFolderData GetOrCreateItem(string key, out bool created)
        {
            var path = FullPath(key);
            created = !FolderPaths().Contains(path);
            if (created)
            {
                using (var zip = _zipFileWrapper.Create())
                {
                    zip.BeginUpdate();
                    try
                    {
                        zip.AddDirectory(path + "/");
                    }
                    finally
                    {
                        zip.CommitUpdate();
                    }
                }
            }
            return new ZipFolderData(_zipFileWrapper, path + "/");
        }

        /// <summary>
        /// Moves every entry of the folder to the new path; false when the folder is missing or
        /// the new one exists already.
        /// </summary>
        public bool ChangeKey(string oldKey, string newKey)
        {
            var oldPrefix = FullPath(oldKey) + "/";
            var newPrefix = FullPath(newKey) + "/";
            var folders = FolderPaths();
            if (!folders.Contains(oldPrefix.TrimEnd('/')) || folders.Contains(newPrefix.TrimEnd('/')))
                return false;

            var moved = Entries().Where(e => e.Name.StartsWith(oldPrefix, StringComparison.Ordinal)).ToList();
            var data = moved.Where(e => e.IsFile).ToDictionary(e => e.Name, e => new DataZipEntry(_zipFileWrapper, e).Read());
            using (var zip = _zipFileWrapper.Create())
            {
                zip.BeginUpdate();
                try
                {
                    foreach (var entry in moved)
                    {
                        var newName = newPrefix + entry.Name.Substring(oldPrefix.Length);
                        if (entry.IsFile)
                            zip.Add(new DataZipEntryStaticDataSource(data[entry.Name]), newName);
                        else
                            zip.AddDirectory(newName);
                        zip.Delete(entry.Name);
                    }
                    if (!moved.Any(e => e.Name == newPrefix))
                        zip.AddDirectory(newPrefix);
                }
                finally
                {
                    zip.CommitUpdate();
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public bool Delete(string key)
        {
            var prefix = FullPath(key) + "/";
            var doomed = Entries().Where(e => e.Name.StartsWith(prefix, StringComparison.Ordinal)).ToList();
            if (doomed.Count == 0)
                return false;

            using (var zip = _zipFileWrapper.Create())
            {
                zip.BeginUpdate();
                try
                {
                    foreach (var entry in doomed)
                        zip.Delete(entry.Name);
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

        private string FullPath(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            key = key.TrimEnd('/');
            return _prefix.Length > 0 && key.StartsWith(_prefix, StringComparison.Ordinal) ? key : _prefix + key;
        }

        /// <summary>
        /// The paths of the folders directly inside this one, from the names of all entries below.
        /// </summary>
        private List<string> FolderPaths()
        {
            return Entries()
                .Where(e => e.Name.StartsWith(_prefix, StringComparison.Ordinal))
                .Select(e => e.Name.Substring(_prefix.Length))
                .Where(rest => rest.IndexOf('/') > 0)
                .Select(rest => _prefix + rest.Substring(0, rest.IndexOf('/')))
                .Distinct(StringComparer.Ordinal)
                .ToList();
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
