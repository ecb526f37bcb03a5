/*
 * Exposes the files directly inside a root directory whose names end with a given suffix as
 * DataFile items, keyed by full file name. Every operation reads the disk through RootFolder, so
 * no item list is cached. A missing root yields empty results, and GetOrCreateItem creates it.
 */
namespace Sollavo.Core.Storage.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Sollavo.Core.Collections;

    public class SuffixedFilesItemProvider : IItemProvider<string, DataFile>
    {
        private readonly string _suffix;

        public SuffixedFilesItemProvider(string rootFolder, string suffix)
        {
            this._suffix = suffix;
            this.RootFolder = new DirectoryInfo(rootFolder);
        }

        public DirectoryInfo RootFolder { get; private set; }

        /// <summary>
        /// Refreshes before reading Exists so that a root created or removed elsewhere is seen.
        /// </summary>
        private bool RootFolderExists
        {
            get
            {
                if (this.RootFolder == null)
                {
                    return false;
                }

                this.RootFolder.Refresh();
                return this.RootFolder.Exists;
            }
        }

        #region item provider

        /// <summary>
        /// Files in subfolders are not included.
        /// </summary>
        public IEnumerable<DataFile> Items =>
            this.RootFolderExists ?
                    from fi in this.RootFolder.EnumerateFiles()
                    where fi.Name.EndsWith(this._suffix)
                    select new DataFile(fi)
                    : Enumerable.Empty<DataFile>();
                    
        /// <summary>
        /// Repeats the Items filter but counts FileInfo objects without wrapping them.
        /// </summary>
        public int Count => this.RootFolderExists ?
            (from fi in this.RootFolder.EnumerateFiles()
             where fi.Name.EndsWith(this._suffix)
             select fi).Count() : 0;

        public IEnumerable<DataFile> SortedItems =>
            !this.RootFolderExists ?
                Enumerable.Empty<DataFile>() :
            (from fi in this.RootFolder.EnumerateFiles()
             where fi.Name.EndsWith(this._suffix)
             select new DataFile(fi))
            .OrderBy((DataFile df) => df.Id);

        public DataFile GetItem(string key)
        {
            if (!key.EndsWith(this._suffix))
            {
                return null;
            }
            if (!this.RootFolderExists)
            {
                return null;
            }

            // The key is passed as a search pattern, so wildcards would match other files, and the
            // first match is returned.
            var file = (from dataFile in this.RootFolder.EnumerateFiles(key)
                        select dataFile).FirstOrDefault();
            if (file != null && file.Exists)
            {
                return new DataFile(file);
            }
            return null;
        }

        public DataFile GetOrCreateItem(string key, out bool created)
        {
            // Unlike GetItem, a key without the suffix throws here, since the new file would fall
            // outside Items.
            if (!key.EndsWith(this._suffix))
            {
                throw new ArgumentOutOfRangeException("Expected suffix " + this._suffix + " on key " + key);
            }

            if (!this.RootFolderExists)
            {
                this.RootFolder.Create();
            }
            var file = (from dataFile in this.RootFolder.EnumerateFiles(key)
                        select dataFile).FirstOrDefault();
            if (file != null && file.Exists)
            {
                created = false;
                return new DataFile(file);
            }
            // created is true only when a new empty file is written.
            created = true;
            var dfile = new DataFile(
                            new FileInfo(
                                Path.Combine(this.RootFolder.FullName, key)));

            // Write an empty file so that 
            // the OnWrite action changes the cached file to a Cipher (if needed)
            dfile.Write(new byte[0]);

            return dfile;
        }

        /// <summary>
        /// Renames within the root, checking only newKey for the suffix. Returns false when the
        /// root or the old file is missing, and MoveTo throws if a file already has the new name.
        /// </summary>
        public bool ChangeKey(string oldKey, string newKey)
        {
            if (!newKey.EndsWith(this._suffix))
            {
                throw new ArgumentOutOfRangeException("Expected suffix " + this._suffix + " on key " + newKey);
            }

            if (!this.RootFolderExists)
            {
                return false;
            }

            var file = new FileInfo(
                Path.Combine(
                    this.RootFolder.FullName,
                    oldKey));
            if (file.Exists)
            {
                file.MoveTo(Path.Combine(this.RootFolder.FullName, newKey));
                return true;
            }
            return false;
        }

        /// <summary>
        /// The key is combined directly with the root, with no suffix check or search pattern.
        /// Returns false when nothing was deleted.
        /// </summary>
        public bool Delete(string key)
        {
            if (!this.RootFolderExists)
            {
                return false;
            }
            var file = new FileInfo(
                Path.Combine(this.RootFolder.FullName, key));
            if (file.Exists)
            {
                file.Delete();
                return true;
            }
            return false;
        }

        public bool IsReadOnly => false;

        #endregion item provider
    }
}
