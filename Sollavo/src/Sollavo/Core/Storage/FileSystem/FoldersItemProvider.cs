/*
 * Exposes each direct subfolder of a root directory as a FolderData item keyed by folder name. It
 * also turns file-system watcher events under that root into streams of added, deleted, renamed
 * and modified folders. Lookups, creation, renaming and deletion all go straight to disk through
 * RootFolder, with no cached list of items. The four change streams share one watcher, which the
 * injected factory builds from the root's full path when a stream is first subscribed. Renames and
 * deletes retry for a bounded time, so a folder held open elsewhere does not fail at once.
 */
namespace Sollavo.Core.Storage.FileSystem
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading;
    using Sollavo.Core.Collections;
    using Sollavo.Core.IO;

    public class FoldersItemProvider : IItemProvider<string, FolderData>, IItemProviderChanges<string, FolderData>
    {
        /// <summary>
        /// The separator as a string, used to test whether the root path ends with one.
        /// </summary>
        private static readonly string pathDirectorySeparatorString;

        static FoldersItemProvider()
        {
            pathDirectorySeparatorString = Path.DirectorySeparatorChar.ToString();
        }

        public FoldersItemProvider(
            string rootFolder,
            Func<string, IObservableFileSystemWatcher> watcherFactory = null)
            : this(new DirectoryInfo(rootFolder), watcherFactory)
        {
        }

        public FoldersItemProvider(
            DirectoryInfo rootFolder,
            Func<string, IObservableFileSystemWatcher> watcherFactory = null)
        {
            // A trailing separator is trimmed so that RootFolder.FullName matches the
            // Parent.FullName values that IsSubFolder and GetDirectoryInfo compare against. If
            // "C:\data\" were kept, a child's parent "C:\data" would never equal it.
            if (rootFolder.FullName.EndsWith(pathDirectorySeparatorString))
            {
                this.RootFolder = new DirectoryInfo(
                    rootFolder.FullName.TrimEnd(
                        Path.DirectorySeparatorChar));
            }
            else
            {
                this.RootFolder = rootFolder;
            }

            // With no factory given, watchers come from SharedFileSystemWatcher.Default.Watch.
            this._watcherFactory = watcherFactory ??
                            SharedFileSystemWatcher.Default.Watch;
        }

        public DirectoryInfo RootFolder { get; private set; }

        public bool RootFolderExists
        {
            get
            {
                // DirectoryInfo caches its state, so without Refresh a root created or removed
                // after construction would report a stale Exists.
                this.RootFolder.Refresh();
                return this.RootFolder.Exists;
            }
        }

        #region event observation filteres

        /// <summary>
        /// True only for a direct child of the root. With root C:\data, C:\data\a passes and
        /// C:\data\a\b does not. Files pass too, so callers recheck through GetItem where a folder
        /// is required.
        /// </summary>
        private bool IsSubFolder(DirectoryInfo directory)
        {
            return directory.Parent.FullName ==
                   this.RootFolder.FullName;
        }

        /// <summary>
        /// Walks up from the event path to the root and returns the top-level entry under the root
        /// that contains it, or null when the root is not an ancestor. For root /r and path
        /// /r/a/b/c.txt, current moves through c.txt, b and a before fileOrDir reaches /r, so /r/a
        /// is returned. When the path is the root itself, the loop never runs and the root is
        /// returned.
        /// </summary>
        private DirectoryInfo GetDirectoryInfo(FileSystemEventArgs e)
        {
            var fileOrDir = new DirectoryInfo(e.FullPath);
            var current = fileOrDir;
            while (fileOrDir != null &&
                   fileOrDir.FullName != this.RootFolder.FullName)
            {
                current = fileOrDir;
                fileOrDir = fileOrDir.Parent;
            }

            if (fileOrDir == null)
            {
                return null;
            }

            return current;
        }

        #endregion event observation filteres

        #region item provider

        /// <summary>
        /// Lazy query: the disk is read only when the result is enumerated, and it yields nothing
        /// when the root is missing.
        /// </summary>
        public IEnumerable<FolderData> Items =>
            this.RootFolderExists ?
                from dir in this.RootFolder.EnumerateDirectories()
                select new FolderData(dir)
                : Enumerable.Empty<FolderData>();

        public int Count
        {
            get
            {
                if (!this.RootFolderExists)
                {
                    return 0;
                }

                // Counts by enumerating the directories again, without building FolderData
                // objects.
                return (from dir in this.RootFolder.EnumerateDirectories()
                        select dir).Count();
            }
        }

        public IEnumerable<FolderData> SortedItems =>
            this.Items.OrderBy((FolderData fd) => fd.Id);

        public FolderData GetItem(string key)
        {
            if (!this.RootFolderExists)
            {
                return null;
            }

            // The key is passed as a search pattern, so a key with * or ? matches any fitting
            // subfolder, and the first match is returned.
            var directory = (from dir in this.RootFolder.EnumerateDirectories(key)
                    select dir).FirstOrDefault();

            if (directory != null && directory.Exists)
            {
                return new FolderData(directory);
            }

            return null;
        }

        /// <summary>
        /// created is true only when the subfolder had to be made. A missing root is created first
        /// so that the lookup and CreateSubdirectory have a parent.
        /// </summary>
        public FolderData GetOrCreateItem(string key, out bool created)
        {
            if (!this.RootFolderExists)
            {
                this.RootFolder.Create();
            }

            var directory = (from dir in this.RootFolder.EnumerateDirectories(key)
                             select dir).FirstOrDefault();

            if (directory != null && directory.Exists)
            {
                created = false;
                return new FolderData(directory);
            }

            created = true;
            return new FolderData(this.RootFolder.CreateSubdirectory(key));
        }

        public bool ChangeKey(string oldKey, string newKey)
        {
            var oldPath = Path.Combine(this.RootFolder.FullName, oldKey);
            var newPath = Path.Combine(this.RootFolder.FullName, newKey);

            // Paths are compared ignoring case, so a key change that differs only in case throws
            // here instead of being attempted.
            if (String.Compare(oldPath, newPath, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                throw new ArgumentOutOfRangeException(
                    "Cannot change container key.  The new key is the same as the old key.");
            }

            if (!oldPath.SafeExists())
            {
                return false;
            }

            if (newPath.SafeExists())
            {
                return false;
            }

            // IF someone is writing to the folder, then we will block
            if (SpinWait.SpinUntil(() =>
            {
                // Each failed Move is caught and retried until 60000 ms have passed; SpinUntil
                // returns true as soon as one attempt succeeds.
                try
                {
                    Directory.Move(oldPath, newPath);
                    return true;
                }
                catch
                {
                    return false;
                }
            }, 60000))
            {
                return true;
            }

            // Reached only when the retry loop never succeeded, so a missing old folder or a taken
            // new path is reported as false.
            if (!oldPath.SafeExists())
            {
                return false;
            }

            if (newPath.SafeExists())
            {
                return false;
            }

            // This last attempt runs outside any try, so if the move still fails, its exception
            // reaches the caller.
            Directory.Move(oldPath, newPath);
            return true;
        }

        /// <summary>
        /// Uses the same search-pattern lookup as GetItem and deletes the folder with all its
        /// contents, retrying failed attempts for up to 6000 ms. Returns false when no folder
        /// matched or every attempt failed.
        /// </summary>
        public bool Delete(string key)
        {
            var folder = (from dir in this.RootFolder.EnumerateDirectories(key)
                    select dir).FirstOrDefault();

            return (folder != null && folder.Exists &&
                SpinWait.SpinUntil(() =>
            {
                try
                {
                    folder.Delete(true);
                    return true;
                }
                catch
                {
                    return false;
                }
            }, 6000));
        }

        public bool IsReadOnly => false;

        #endregion item provider

        #region event observables

        /// <summary>
        /// Maps the root's full path to a watcher; _watcher holds the one instance it produced.
        /// </summary>
        private readonly Func<string, IObservableFileSystemWatcher> _watcherFactory;
        private IObservableFileSystemWatcher _watcher;

        /// <summary>
        /// Each stream is built once and cached. Observable.Defer postpones touching Watcher until
        /// a subscriber arrives.
        /// </summary>
        private IObservable<FolderData> _itemsAddedSubject;
        private IObservable<string> _itemsDeletedSubject;
        private IObservable<FolderData> _itemsModifiedSubject;
        private IObservable<Tuple<string, string>> _keyChangeSubject;

        public IObservable<FolderData> ItemsAdded
        {
            get
            {
                if (this._itemsAddedSubject == null)
                {
                    // Created events are kept only for direct children of the root, then confirmed
                    // through GetItem, which drops files and entries already gone by the time the
                    // event is handled.
                    this._itemsAddedSubject = Observable.Defer(() =>

                        (from created in this.Watcher.Created
                            let di = new DirectoryInfo(created.FullPath)
                            select new {created, di})

                        .Where((a) => this.IsSubFolder(a.di))

                        .Select((a) => new
                        {
                            a.created,
                            a.di,
                            result = this.GetItem(a.di.Name)
                        })

                        .Where((a) => a.result != null)

                        .Select((a) => a.result));
                }
                return this._itemsAddedSubject;
            }
        }

        public IObservable<string> ItemsDeleted
        {
            get
            {
                if (this._itemsDeletedSubject == null)
                {
                    // Deletions cannot be checked on disk, so the name of any removed direct child
                    // is emitted, whether it was a folder or a file.
                    this._itemsDeletedSubject = Observable.Defer(() =>

                    (from deleted in this.Watcher.Deleted
                     let di = new DirectoryInfo(deleted.FullPath)
                     select new { deleted, di })

                        .Where((a) => this.IsSubFolder(a.di))

                        .Select((a) => a.di.Name));
                }
                return this._itemsDeletedSubject;
            }
        }

        public IObservable<Tuple<string, string>> KeyChanges
        {
            get
            {
                if (this._keyChangeSubject == null)
                {
                    // Emits the old and new names from the rename event for entries whose new path
                    // sits directly under the root.
                    this._keyChangeSubject = Observable.Defer(() =>

                     (from rc in this.Watcher.Renamed
                      let di = new DirectoryInfo(rc.FullPath)
                      select new {rc, di})

                         .Where((a) => this.IsSubFolder(a.di))

                         .Select((a) => Tuple.Create(a.rc.OldName, a.rc.Name)));
                }
                return this._keyChangeSubject;
            }
        }

        public IObservable<FolderData> ItemsModified
        {
            get
            {
                if (this._itemsModifiedSubject == null)
                {
                    // GetDirectoryInfo maps a change anywhere inside a subfolder's tree to that
                    // top-level subfolder, which is then re-read through GetItem. Events outside
                    // the root are dropped.
                    this._itemsModifiedSubject = Observable.Defer(() =>

                        (from modified in this.Watcher.Changed
                            let di = this.GetDirectoryInfo(modified)
                            select new {modified, di})

                        .Where((a) => a.di != null)

                        .Select((a) => new
                        {
                            a.modified,
                            a.di,
                            result = this.GetItem(a.di.Name)
                        })

                        .Where((a) => a.result != null)

                        .Select((a) => a.result));
                }

                return this._itemsModifiedSubject;
            }
        }

        #endregion event observables

        #region IItemProviderChanges implementation

        public IObservableFileSystemWatcher Watcher
        {
            get
            {
                // Built on first use and kept for the provider's lifetime, so every stream
                // observes the same watcher.
                if (this._watcher == null)
                {
                    this._watcher = this._watcherFactory(this.RootFolder.FullName);
                }
                return this._watcher;
            }
        }

        /// <summary>
        /// Change notification cannot be switched off: the getter always returns true and the
        /// setter always throws.
        /// </summary>
        public bool Enabled
        {
            get { return true; }
            set { throw new InvalidOperationException("Cannot set the Enabled property of a FoldersItemProvider."); }
        }

        #endregion IItemProviderChanges implementation
    }
}
