/*
 * Exposes the form files of one folder as items keyed by file name without extension, so a key
 * maps to the folder path plus the key, a dot and the extension. Each lookup builds a new
 * FileBasedAsyncStoredForm over that path with the shared serializer and descriptor generator, and
 * GetItem itself never checks that the file exists. Counting, Ids and the streamed Items all list
 * files that match the extension pattern. Renames and deletes act directly on the files inside
 * thread-pool tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;
using System.IO;

namespace Sollavo.IntelliForms.Forms.Storage
{
    internal class FileBasedAsyncItemsProvider : IAsyncItemProvider<string, IAsyncStoredForm>
    {
        private readonly string _directoryPath;
        private readonly string _formExtension;
        private readonly IMetadataSerializer _metadataSerializer;
        private readonly Func<string, IFormDescriptor> _formDescriptorGenerator;

        public FileBasedAsyncItemsProvider(
            string directoryPath,
            string formExtension, 
            IMetadataSerializer metadataSerializer, 
            Func<string, IFormDescriptor> formDescriptorGenerator)
        {
            _directoryPath = directoryPath;
            _formExtension = formExtension;
            _metadataSerializer = metadataSerializer;
            _formDescriptorGenerator = formDescriptorGenerator;
        }

        /// <summary>
        /// With key "report" and extension "ifx" this gives "report.ifx". The key is used exactly
        /// as given.
        /// </summary>
        private string GetFileNameFromId(string id)
        {
            return id + '.' + _formExtension;
        }

        public IAsyncStoredForm GetItem(string id)
        {
            var fileName = GetFileNameFromId(id);
            var fullPath = Path.Combine(_directoryPath, fileName);
            var builtForm = new FileBasedAsyncStoredForm(id, fullPath, _metadataSerializer, _formDescriptorGenerator);

            return builtForm;
        }

        /// <summary>
        /// The folder is listed again on every read, with nothing cached. A missing folder makes
        /// Directory.EnumerateFiles throw, unlike Ids, which returns an empty sequence.
        /// </summary>
        public int Count => Directory.EnumerateFiles(_directoryPath, "*." + _formExtension).Count();

        public IEnumerable<string> Ids
        {
            get {
                try
                {
                    // The Select is lazy, so the catch only covers creating the enumeration. An
                    // error raised later, while the caller iterates, reaches the caller.
                    return new DirectoryInfo(_directoryPath).EnumerateFiles("*." + _formExtension).Select(s => Path.GetFileNameWithoutExtension(s.Name));
                }
                catch (Exception)
                {
                    return Enumerable.Empty<string>();
                }
            }
        }

        /// <summary>
        /// Each subscription starts its own background pass over the folder and pushes one stored
        /// form per matching file, then completes. Any exception, including one for a missing
        /// folder, ends the sequence with OnError.
        /// </summary>
        public IObservable<IAsyncStoredForm> Items => Observable.Create<IAsyncStoredForm>(observer =>
        {
            var cts = new System.Threading.CancellationTokenSource();
            Task.Run(() =>
                {
                    try
                    {
                        var files = new DirectoryInfo(_directoryPath).EnumerateFiles("*." + _formExtension);

                        foreach (var file in files)
                        {
                            // Disposing the subscription cancels the token. The loop checks it
                            // before each file and returns without calling OnCompleted, so a
                            // disposed subscriber gets no further calls.
                            if (cts.IsCancellationRequested) return;

                            observer.OnNext(GetItem(Path.GetFileNameWithoutExtension(file.Name)));
                        }
                        observer.OnCompleted();
                    }
                    catch (Exception error)
                    {
                        observer.OnError(error);
                    }
                },
                cts.Token);
            // Disposing this cancels the token, which also stops Task.Run from starting the pass
            // at all if it has not yet begun.
            return new System.Reactive.Disposables.CancellationDisposable(cts);
        });
        
        /// <summary>
        /// Wraps the synchronous GetItem in a thread-pool task.
        /// </summary>
        public Task<IAsyncStoredForm> GetItemAsync(string key) => Task.Run(() => GetItem(key));

        public Task<Tuple<bool, IAsyncStoredForm>> GetOrCreateItemAsync(string key) => 
            Task.Run(() =>
            {
                var fullPath = Path.Combine(_directoryPath, GetFileNameFromId(key));
                // The flag is the negation of File.Exists, so the tuple's first item is true when
                // no file exists at the path yet. The form is returned in both cases, and no file
                // is written here.
                var formInstanceAlreadyExists = !File.Exists(fullPath);
                
                return new Tuple<bool, IAsyncStoredForm>(
                    formInstanceAlreadyExists, 
                    GetItem(key));
            });

        public Task CreateItemAsync(string key) => throw new NotImplementedException();

        public Task ChangeKeyAsync(string oldKey, string newKey)
            => Task.Run(() =>
            {
                var oldFileName = GetFileNameFromId(oldKey);
                var newFileName = GetFileNameFromId(newKey);
                // File.Move throws if the old file is missing or if a file already has the new
                // key, and the returned task then faults with that exception.
                File.Move(Path.Combine(_directoryPath, oldFileName), Path.Combine(_directoryPath, newFileName));
            });

        /// <summary>
        /// File.Delete does not throw when the file is absent but its folder exists, so deleting an
        /// unknown key completes normally.
        /// </summary>
        public Task DeleteAsync(string key) => Task.Run(() => File.Delete(Path.Combine(_directoryPath, GetFileNameFromId(key))));

        public bool IsReadOnly => false;
    }
}
