/*
 * Stores each item as a suffixed file inside its own subfolder of a root directory, the subfolder
 * named from the key through DataFileContainerContent.RemoveSuffix. Keys are full file names that
 * must end with the suffix. GetItemFolder maps a key to its folder, and lookup, create, rename and
 * delete all go through that mapping. Items, by contrast, scans every direct subfolder for any
 * file ending in the suffix, whatever its name.
 */
namespace Sollavo.Core.Storage.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Sollavo.Core.Collections;

    public class FoldersWithSuffixedFilesItemProvider : IItemProvider<string, DataFile>
    {
        private readonly string _suffix;

        public FoldersWithSuffixedFilesItemProvider(string rootFolder, string suffix)
        {
            this._suffix = suffix;
            this.RootFolder = new DirectoryInfo(rootFolder);
        }

        public DirectoryInfo RootFolder { get; private set; }

        #region item provider

        /// <summary>
        /// RootFolder.Exists reads DirectoryInfo's cached state; only GetOrCreateItem refreshes it,
        /// after a create.
        /// </summary>
        public IEnumerable<DataFile> Items =>
            this.RootFolder.Exists ?
                from folder in this.RootFolder.EnumerateDirectories()
                from file in folder.EnumerateFiles()
                where file.Name.EndsWith(this._suffix)
                select new DataFile(file)
                : Enumerable.Empty<DataFile>();

        /// <summary>
        /// Counts by running the full two-level scan in Items.
        /// </summary>
        public int Count => this.Items.Count();

        public IEnumerable<DataFile> SortedItems =>
            this.Items.OrderBy((DataFile df) => df.Id);

        public DataFile GetItem(string key)
        {
            // A key without the suffix cannot name an item, so null is returned without searching.
            if (!key.EndsWith(this._suffix))
            {
                return null;
            }

            if (!this.RootFolder.Exists)
            {
                return null;
            }

            var itemFolder = this.GetItemFolder(key);
            if (!itemFolder.Exists)
            {
                return null;
            }

            // The key is used as a search pattern within the item's folder, and the first match is
            // returned.
            var file = (from dataFile in itemFolder.EnumerateFiles(key)
                        select dataFile).FirstOrDefault();

            if (file != null && file.Exists)
            {
                return new DataFile(file);
            }

            return null;
        }

        private DirectoryInfo GetItemFolder(string key)
        {
            return new DirectoryInfo(
                Path.Combine(
                    this.RootFolder.ToString(),
                    DataFileContainerContent.RemoveSuffix(this._suffix, key)));
        }

        public DataFile GetOrCreateItem(string key, out bool created)
        {
            if (!key.EndsWith(this._suffix))
            {
                throw new ArgumentOutOfRangeException("Expected suffix " + this._suffix + " on key " + key);
            }

            var folder = this.GetItemFolder(key);
            if (!folder.Exists)
            {
                folder.Create();
                // Creating the item folder also creates a missing root, so RootFolder is refreshed
                // for later Exists checks.
                this.RootFolder.Refresh();
            }

            var file = (from dataFile in folder.EnumerateFiles(key)
                        select dataFile).FirstOrDefault();

            if (file != null && file.Exists)
            {
                created = false;
                return new DataFile(file);
            }

            // created is true only when no file matched and a new empty file is written.
            created = true;
            var dfile = new DataFile(
                            new FileInfo(
                                Path.Combine(folder.FullName, key)));

            // Write an empty file so that 
            // the OnWrite action changes the cached file to a Cipher (if needed)
            dfile.Write(new byte[0]);

            return dfile;
        }

        /// <summary>
        /// Moves the file from the old key's folder into the new key's folder, creating that folder
        /// if needed; the old folder stays in place. oldKey is not checked for the suffix, and
        /// MoveTo throws if a file already sits at the destination.
        /// </summary>
        public bool ChangeKey(string oldKey, string newKey)
        {
            if (!newKey.EndsWith(this._suffix))
            {
                throw new ArgumentOutOfRangeException("Expected suffix " + this._suffix + " on key " + newKey);
            }

            if (!this.RootFolder.Exists)
            {
                return false;
            }

            var file = new FileInfo(
                Path.Combine(
                    this.GetItemFolder(oldKey).FullName,
                    oldKey));

            if (file.Exists)
            {
                var folder = this.GetItemFolder(newKey);
                if (!folder.Exists)
                {
                    folder.Create();
                }

                file.MoveTo(Path.Combine(folder.FullName, newKey));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the key's whole folder recursively, including any other files it holds. Returns
        /// false when the root or the folder is absent.
        /// </summary>
        public bool Delete(string key)
        {
            if (!this.RootFolder.Exists)
            {
                return false;
            }

            var folder = this.GetItemFolder(key);
            if (folder.Exists)
            {
                folder.Delete(true);
                return true;
            }

            return false;
        }

        public bool IsReadOnly => false;

        #endregion item provider
    }
}
