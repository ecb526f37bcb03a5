/*
 * Exposes a folder of formsets on disk as a repository. Each formset lives in a subfolder of
 * "<root>/Formset" named by its GUID, and FileBasedStoredFormset objects are built on demand for
 * those folders rather than cached. Reads, saves and deletes go through a delegate-based item
 * provider whose callbacks map an id to a folder path. Change notifications come from a shared
 * file system watcher on that folder. They are filtered to formset folders, turned into ids and
 * passed through ThrottleByKey, and each such stream is built once and disposed with the
 * repository.
 */
namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Reactive.Concurrency;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using Client;
    using Common;
    using Core;
    using Core.Collections;
    using Core.Diagnostics;
    using Core.IO;
    using Core.Storage;
    using Data;

    public class FileBasedFormsetRepository : IStoredFormsetRepository, IDisposable
    {
        /// <summary>
        /// Built lazily by the matching Items* getters and then reused, so every subscriber shares
        /// one throttled stream.
        /// </summary>
        private IObservable<FormsetId> _added;
        private IObservable<FormsetId> _deleted;
        private IObservable<FormsetId> _modified;

        /// <summary>
        /// Holds the change streams made by Wrap; disposing the repository disposes them.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        private readonly IItemProvider<FormsetId, FileBasedStoredFormset> _storedFormsets;
        private readonly string _root;
        private readonly bool _isEncrypted;
        private readonly IFormsetDataFactory _dataFactory;
        /// <summary>
        /// Created on first access to Watcher. That happens only when a change stream is
        /// subscribed, because Wrap defers its source.
        /// </summary>
        private IObservableFileSystemWatcher _watcher;
        private readonly ILog _log;

        public FileBasedFormsetRepository(string root, bool isEncrypted, IFormsetDataFactory dataFactory)
        {
            _log = LogFactory.Create(LogTypes.Storage);
            // All formset folders sit under this subfolder, and both the watcher and the folder
            // enumeration use this path, so it is created up front.
            _root = Path.Combine(root, "Formset");
            Directory.CreateDirectory(_root);
            _isEncrypted = isEncrypted;
            _dataFactory = dataFactory;
            _storedFormsets = CreateFormsetProvider();
            // Starts as connected; no other code here pushes a different value.
            Connected = new BehaviorSubject<bool>(true);
        }

        /// <summary>
        /// Copied into each stored formset when GetFormset builds it, so a new value reaches only
        /// formsets obtained afterwards.
        /// </summary>
        public Action<byte[], string> AlternateMetadataSaver { get; set; }

        /// <summary>
        /// Each access enumerates the folders and reads each descriptor. AsQueryable only wraps the
        /// in-memory sequence, so queries run in memory.
        /// </summary>
        public IQueryable<IFormsetDescriptor> FormsetDescriptors => StoredFormsets.Items
            .Select(x => x.GetDescriptor())
            .AsQueryable();

        public IItemProvider<FormsetId, IStoredFormset> StoredFormsets => _storedFormsets;

        /// <summary>
        /// Gets the connected state observable, which notifies of connection state changes and notifies initially with the current state,
        /// where true means connected, false otherwise. Indefinitely repeatable.
        /// </summary>
        public IObservable<bool> Connected { get; private set; }

        public void UpdateFormsetDescriptor(IFormsetDescriptor descriptor)
        {
            if (descriptor == null)
            {
                return;
            }

            // Passing false means a missing folder yields null and nothing is created.
            var stored = GetFormset(descriptor.Id, false);

            if (stored == null)
            {
                return;
            }

            stored.UpdateDescriptor(descriptor);
        }

        public IFormsetDescriptor GetDescriptorById(FormsetId id)
        {
            if (id == null)
            {
                return null;
            }

            var stored = GetFormset(id, false);
            if (stored == null)
            {
                return null;
            }
            return stored.GetDescriptor();
        }

        public IEnumerable<IFormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids)
        {
            // The ids are listed once, but the Select is lazy, so descriptors are read again each
            // time the result is enumerated. Ids that are null or have no folder give null
            // entries.
            return (ids as List<FormsetId> ?? ids.ToList()).Select(id => GetDescriptorById(id));
        }

        public void Save(IPersistableFormsetData persistableData)
        {
            // GetOrCreateItem reaches GetFormset with creation allowed, but the folder itself is
            // only made inside stored.Save. The created flag tells Save whether the formset is
            // new.
            var stored = _storedFormsets.GetOrCreateItem(persistableData.Id, out bool created);
            stored.Save(persistableData.Data, created);
        }

        /// <summary>
        /// Gets an observable sequence of added items. Hot and indefinitely repeatable.
        /// </summary>
        public IObservable<FormsetId> ItemsAdded
        {
            get
            {
                if (_added == null)
                {
                    _added = Wrap(() =>
                    {
                        // Only directories created directly under the root count; creations deeper
                        // inside a formset folder are filtered out here.
                        return Watcher.Created
                            .Select(c => new
                            {
                                c,
                                di = new DirectoryInfo(c.FullPath),
                            })
                            .Where(a => IsImmediateChildOfRoot(a.di))
                            .Select(a => FormsetId.Parse(a.di.Name));
                    });
                }

                return _added;
            }
        }

        /// <summary>
        /// Gets an observable sequence of deleted items. Hot and indefinitely repeatable.
        /// </summary>
        public IObservable<FormsetId> ItemsDeleted
        {
            get
            {
                if (_deleted == null)
                {
                    _deleted = Wrap(() =>
                    {
                        return Watcher.Deleted
                            .Select(d => new
                            {
                                d,
                                di = new DirectoryInfo(d.FullPath),
                            })
                            .Where(a => IsImmediateChildOfRoot(a.di))
                            .Select(a => FormsetId.Parse(a.di.Name));
                    });
                }

                return _deleted;
            }
        }

        /// <summary>
        /// Gets an observable sequence of modified items. Hot and indefinitely repeatable.
        /// </summary>
        public IObservable<FormsetId> ItemsModified
        {
            get
            {
                if (_modified == null)
                {
                    _modified = Wrap(() =>
                    {
                        // A change anywhere inside a formset folder is mapped to that folder by
                        // walking up the parents. Edits to its data, metadata or attachments
                        // therefore all report the formset id.
                        return Watcher.Changed
                            .Select(c => new
                            {
                                c,
                                di = GetImmediateChildOfRoot(c),
                            })
                            .Where(a => a.di != null)
                            .Select(a => FormsetId.Parse(a.di.Name));
                    });
                }

                return _modified;
            }
        }

        private IObservable<T> Wrap<T>(Func<IObservable<T>> source)
        {
            // Defer postpones touching the watcher until subscription. The stream then goes
            // through ThrottleByKey with a one-second window and is made disposable, so it can be
            // registered for Dispose.
            var result = Observable.Defer(source)
                .ThrottleByKey(TimeSpan.FromSeconds(1))
                .AsDisposableObservable();

            _disposables.Add(result);
            return result;
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        private IItemProvider<FormsetId, FileBasedStoredFormset> CreateFormsetProvider()
        {
            // Every delegate resolves ids through FolderName, so the provider and the change
            // streams agree on the folder layout. Items are rebuilt on each call, not cached.
            return new DelegateItemProvider<FormsetId, FileBasedStoredFormset>()
            {
                CountDelegate = () => GetFormsetGuids().Count(),
                DeleteDelegate = key => DeleteFormset(key),
                GetItemDelegate = key => GetFormset(key, false),
                IsCreatedDelegate = key => GetFormset(key, false) == null,
                GetOrCreateItemDelegate = key => GetFormset(key, true),
                ItemsDelegate = () => GetFormsetGuids().Select(x => GetFormset(new FormsetId(x), false)),
                SortedItemsDelegate = () => GetFormsetGuids().Select(x => GetFormset(new FormsetId(x), false)),
            };
        }

        private IEnumerable<Guid> GetFormsetGuids()
        {
            // Only direct subfolders whose names parse as GUIDs count; other folders under the
            // root are skipped.
            var folders = Directory.GetDirectories(_root);
            foreach (var folder in folders)
            {
                if (Guid.TryParse(Path.GetFileName(folder), out var guid))
                {
                    yield return guid;
                }
            }
        }

        private FileBasedStoredFormset GetFormset(FormsetId id, bool createIfNotFound = false)
        {
            var semanticFolderName = FolderName(id);
            // With createIfNotFound true, an object is returned for a folder that may not exist
            // yet; the folder appears when the caller saves through it.
            if (!semanticFolderName.SafeExists() && !createIfNotFound)
            {
                return null;
            }

            var formset = new FileBasedStoredFormset(semanticFolderName, id, _dataFactory)
            {
                IsEncrypted = _isEncrypted,
                AlternateMetadataSaver = AlternateMetadataSaver,
            };
            return formset;
        }

        private bool DeleteFormset(FormsetId id)
        {
            var semanticFolderName = FolderName(id);
            try
            {
                // The delete is recursive, so data, metadata and attachments go with the folder.
                // Any failure is logged and reported as false rather than thrown.
                Directory.Delete(semanticFolderName, true);
                return true;
            }
            catch (Exception ex)
            {
                _log.ErrorException("Failed to delete master '{0}'".FormatWith(id.Id), ex);
                return false;
            }
        }

        private string FolderName(FormsetId id)
        {
            // The "N" format gives 32 hex digits without hyphens, which Guid.TryParse in
            // GetFormsetGuids reads back.
            var name = id.Id.ToString("N");
            return Path.Combine(_root, name);
        }

        private bool IsImmediateChildOfRoot(DirectoryInfo directory)
        {
            if (directory.Parent == null)
            {
                return false;
            }

            // The comparison against the combined root path is case-insensitive, so a match
            // depends on Parent.FullName having the same form as _root.
            return directory.Parent.FullName.Equals(_root, StringComparison.OrdinalIgnoreCase);
        }

        private DirectoryInfo GetImmediateChildOfRoot(FileSystemEventArgs e)
        {
            DirectoryInfo current = new DirectoryInfo(e.FullPath);
            // Example: with root R, a change to R/<id>/Attachments/x walks from x to Attachments
            // to <id>, whose parent is R, and returns <id>. A path outside R climbs past the drive
            // root, where Parent is null, and returns null.
            while (current != null && !IsImmediateChildOfRoot(current))
            {
                current = current.Parent;
            }

            return current;
        }

        private IObservableFileSystemWatcher Watcher
        {
            get
            {
                if (_watcher == null)
                {
                    // The watcher comes from a shared default instance, and Dispose does not
                    // dispose it.
                    _watcher = SharedFileSystemWatcher.Default.Watch(_root);
                }

                return _watcher;
            }
        }
    }
}
