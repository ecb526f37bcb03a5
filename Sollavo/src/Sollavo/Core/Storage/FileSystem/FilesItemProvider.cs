/*
 * Wraps a folder as an item provider of its files, each file being a DataFile keyed by its name,
 * with whole-file byte reads and writes. Each member treats a missing folder as empty: listings
 * are empty, Count is zero, lookups return null, and renames or deletes return false.
 * GetOrCreateItem instead creates the folder. Each listing, count or lookup enumerates the folder
 * afresh, so results reflect the disk at call time. FolderData pairs a directory with file and
 * subfolder providers over that same directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Storage.FileSystem
{
    public class DataFile : IIdentifiable<string>
    {
        public DataFile(FileInfo fi)
        {
            FileInfo = fi;
        }

        /// <summary>
        /// Only the name, so DataFiles from different folders can share an Id.
        /// </summary>
        public string Id { get { return FileInfo.Name; } }

        public FileInfo FileInfo { get; private set; }

        public byte[] Read()
        {
            // FileShare.Read lets other readers open the file at the same time but keeps writers
            // out until the read finishes.
            using (var s = FileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return s.GetBytes();
            }
        }

        public void Write(byte[] data)
        {
            // FileMode.Create truncates an existing file; FileShare.None keeps any other handle
            // out during the write.
            using (var s = FileInfo.Open(FileMode.Create, FileAccess.Write, FileShare.None))
            {
                s.Write(data, 0, data.Length);
            }
        }
    }

    public class FilesItemProvider : IItemProvider<string, DataFile>
    {
        public FilesItemProvider(string rootFolder)
        {
            RootFolder = new DirectoryInfo(rootFolder);
        }

        public FilesItemProvider(DirectoryInfo rootFolder)
        {
            RootFolder = rootFolder;
        }

        public DirectoryInfo RootFolder { get; private set; }

        public IEnumerable<DataFile> Items
        {
            get
            {
                return RootFolder.Exists ? RootFolder.EnumerateFiles().Select(f => new DataFile(f)) : Enumerable.Empty<DataFile>();
            }
        }

        public int Count
        {
            get { return RootFolder.Exists ? RootFolder.EnumerateFiles().Count() : 0; }
        }

        public IEnumerable<DataFile> SortedItems
        {
            get
            {
                if (RootFolder.Exists)
                {
                    // Ordered by file name with the default string comparer.
                    return RootFolder.EnumerateFiles().Select(f => new DataFile(f)).OrderBy(df => df.Id);
                }
                return Enumerable.Empty<DataFile>();
            }
}

        public DataFile GetItem(string key)
        {
            if (!RootFolder.Exists)
            {
                return null;
            }
            // The key is given to EnumerateFiles as a search pattern, and the first match, if any,
            // is returned.
            var fi = RootFolder.EnumerateFiles(key).FirstOrDefault();
            return fi == null || !fi.Exists ? null : new DataFile(fi);
        }

        public DataFile GetOrCreateItem(string key, out bool created)
        {
            if (!RootFolder.Exists)
            {
                RootFolder.Create();
                // Refresh updates the cached Exists state after Create, so later checks on
                // RootFolder see the new folder.
                RootFolder.Refresh();
            }
            var fi = RootFolder.EnumerateFiles(key).FirstOrDefault();
            if (fi != null && fi.Exists)
            {
                created = false;
                return new DataFile(fi);
            }
            created = true;
            var df = new DataFile(new FileInfo(Path.Combine(RootFolder.FullName, key)));
            // Writing zero bytes puts the file on disk, so it exists before the caller writes
            // content.
            df.Write(new byte[] { });
            return df;
        }

        public bool ChangeKey(string oldKey, string newKey)
        {
            if (!RootFolder.Exists)
            {
                return false;
            }
            var old = new FileInfo(Path.Combine(RootFolder.FullName, oldKey));
            if (old.Exists)
            {
                // The new name is combined with the same folder, so the file is renamed in place;
                // MoveTo throws if a file with the new name already exists.
                old.MoveTo(Path.Combine(RootFolder.FullName, newKey));
                return true;
            }
            return false;
        }

        public bool Delete(string key)
        {
            if (!RootFolder.Exists)
            {
                return false;
            }
            var doomed = new FileInfo(Path.Combine(RootFolder.FullName, key));
            if (doomed.Exists)
            {
                doomed.Delete();
                return true;
            }
            return false;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }
    }

    public class FolderData : IIdentifiable<string>
    {
        private readonly IItemProvider<string, DataFile> _files;
        private readonly IItemProvider<string, FolderData> _folders;

        /// <summary>
        /// Both providers are built on this same DirectoryInfo instance.
        /// </summary>
        public FolderData(DirectoryInfo di)
        {
            DirectoryInfo = di;
            _folders = new FoldersItemProvider(di);
            _files = new FilesItemProvider(di);
        }

        public DirectoryInfo DirectoryInfo { get; private set; }

        public IItemProvider<string, FolderData> Folders { get { return _folders; } }

        public IItemProvider<string, DataFile> Files { get { return _files; } }

        public string Id { get { return DirectoryInfo.Name; } }

    }

}
