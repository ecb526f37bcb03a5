/*
 * Treats each subfolder of a root folder as one client, with the folder name as its identifier.
 * Client repositories are created lazily through the provider's factory and cached by name,
 * ignoring case. Each one gets subfolder views of the shared file and lock watchers. Added,
 * deleted and changed notifications come from the directory watcher as bare folder names, and when
 * a folder is deleted its cached repository is removed and disposed. Listing clients enumerates
 * subfolders on a background task.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;
using System.IO;

namespace Sollavo.IntelliForms.Forms.Storage
{
    public class FolderBasedClientRepository : IClientRepository
    {
        private readonly string _directoryPath;
        private readonly IFileSystemObservableWatcher _directoryWatcher;

        private readonly ConcurrentDictionary<string, IFormRepository> _cachedClients;
        
        private readonly IAsyncItemProvider<string, IFormRepository> _items;
        private readonly IDisposable _toDispose;

        public FolderBasedClientRepository(
            string directoryPath, 
            IFileSystemObservableWatcher directoryWatcher, 
            IFileSystemObservableWatcher fileWatcher, 
            IFileSystemObservableWatcher lockWatcher, 
            string formExtension,
            IMetadataSerializer metadataSerializer,
            Func<string, IFormDescriptor> descriptorGenerator)
        {
            _directoryPath = directoryPath;

            _directoryWatcher = directoryWatcher;

            // Keys compare ignoring case, so "ClientA" and "clienta" share one repository.
            _cachedClients = new ConcurrentDictionary<string, IFormRepository>(StringComparer.OrdinalIgnoreCase);

            _items = new DirectoryBasedAsyncRepositoryProvider(directoryPath, (id, fullPath) =>
            {
                // GetOrAdd returns an existing repository for the id, so the supplied fullPath is
                // used only when the id is first seen.
                return _cachedClients.GetOrAdd(id, i => new FileBasedFormRepository(fullPath, fileWatcher.GetSubDirectoryWatcher(id), lockWatcher.GetSubDirectoryWatcher(id), formExtension, metadataSerializer, descriptorGenerator));
            });
            
            // ItemDeleted yields folder names, which match the cache keys, so removing a client
            // folder drops its repository. Names that were never cached are ignored.
            _toDispose = ItemDeleted
                .Subscribe(id =>
                {
                    IFormRepository client;
                    if(_cachedClients.TryRemove(id, out client))
                        client.Dispose();
                });
        }

        public void Dispose()
        {
            // Deletion handling stops before the cached repositories are disposed and the cache is
            // cleared.
            _toDispose.Dispose();

            _directoryWatcher.Dispose();
            _cachedClients.Values.ForEach(v => v.Dispose());
            _cachedClients.Clear();
        }

        /// <summary>
        /// Enumerating this waits for the background listing to finish, and an error in the listing
        /// is thrown to the enumerating caller.
        /// </summary>
        public IQueryable<ClientDescriptor> Descriptors => DescriptorsAsync.ToEnumerable().AsQueryable();

        public IObservable<ClientDescriptor> DescriptorsAsync => Observable.Create<ClientDescriptor>(observer =>
        {
            var cts = new System.Threading.CancellationTokenSource();
            Task.Run(() =>
                {
                    try
                    {
                        // Only subfolders count as clients, so files in the root folder are
                        // skipped.
                        var dirs = new DirectoryInfo(_directoryPath).EnumerateDirectories();

                        foreach (var dir in dirs)
                        {
                            // A disposed subscription stops the listing before the next folder,
                            // without calling OnCompleted.
                            if (cts.IsCancellationRequested) return;

                            // The folder name converts implicitly to a ClientDescriptor.
                            observer.OnNext(dir.Name);
                        }
                        observer.OnCompleted();
                    }
                    catch (Exception error)
                    {
                        observer.OnError(error);
                    }
                },
                cts.Token);
            return new System.Reactive.Disposables.CancellationDisposable(cts);
        });

        public IAsyncItemProvider<string, IFormRepository> Items => _items;

        /// <summary>
        /// The watcher reports full paths, and Path.GetFileName keeps only the last segment, the
        /// client folder's name.
        /// </summary>
        public IObservable<string> ItemAdded => _directoryWatcher.ItemCreated.Select(Path.GetFileName);

        public IObservable<string> ItemDeleted => _directoryWatcher.ItemDeleted.Select(Path.GetFileName);

        public IObservable<string> ItemModified => _directoryWatcher.ItemChanged.Select(Path.GetFileName);

        public IObservable<string> Disconnected => _directoryWatcher.Disconnected;

        public Task UpdateDescriptorAsync(ClientDescriptor descriptor) => throw new NotImplementedException();

        /// <summary>
        /// No lookup happens, so any id, existing or not, yields a descriptor at once.
        /// </summary>
        public Task<ClientDescriptor> GetDescriptorByIdAsync(string id) => Task.FromResult<ClientDescriptor>(id);

        /// <summary>
        /// Every task is already complete, so Result returns without waiting, and the descriptors
        /// keep the order of the ids.
        /// </summary>
        public IEnumerable<ClientDescriptor> GetDescriptorsById(IEnumerable<string> ids) => Task.WhenAll(ids.Select(GetDescriptorByIdAsync)).Result;

        /// <summary>
        /// Connected means only that the root folder exists at the moment of the read, and it is
        /// checked again on each read.
        /// </summary>
        public bool IsConnected => Directory.Exists(_directoryPath);
    }
}
