using System;
using System.IO;
using System.Reactive.Subjects;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Reports containers of one type that appear in or vanish from the file system under the
    /// context's folder (the folder itself, or the folder of the zip file it names). When a folder
    /// named after the container type exists there, its direct children are the containers;
    /// otherwise the files of the context's folder are, those with the container type's extension
    /// (e.g. ".zip" for "Formset.zip") if it has one. The key is the container type with the
    /// child's name (extension removed for files). Nothing is raised until EnableRaisingEvents.
    /// </summary>
    public class FilebasedContainerObservable : IContainerObservableChanges<ContainerKey>
    {
        private readonly Subject<ContainerKey> _itemsAdded = new Subject<ContainerKey>();
        private readonly Subject<ContainerKey> _itemsDeleted = new Subject<ContainerKey>();
        private readonly Variant _containerType;
        private readonly bool _byFolder;
        private readonly FileSystemWatcher _watcher;

        public FilebasedContainerObservable(Variant containerType, IContainerContext context, bool enableRaisingEvents = false)
        {
            var typeName = FileNameConverter.VariantToFilename(containerType);
            var root = context.Configuration.AsString;
            if (File.Exists(root))
                root = Path.GetDirectoryName(root);

            var typeFolder = typeName.Length == 0 ? root : Path.Combine(root, typeName);
            _byFolder = typeName.Length > 0 && Directory.Exists(typeFolder);
            _containerType = _byFolder || !Path.HasExtension(typeName)
                ? containerType
                : Variant.Create(Path.GetFileNameWithoutExtension(typeName));

            var watched = _byFolder ? typeFolder : root;
            if (string.IsNullOrEmpty(watched) || !Directory.Exists(watched))
                return;

            _watcher = new FileSystemWatcher(watched)
            {
                Filter = _byFolder || !Path.HasExtension(typeName) ? "*" : "*" + Path.GetExtension(typeName),
                IncludeSubdirectories = false,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName
            };
            _watcher.Created += (s, e) => _itemsAdded.OnNext(KeyOf(e.Name));
            _watcher.Deleted += (s, e) => _itemsDeleted.OnNext(KeyOf(e.Name));
            _watcher.Renamed += (s, e) =>
            {
                _itemsDeleted.OnNext(KeyOf(e.OldName));
                _itemsAdded.OnNext(KeyOf(e.Name));
            };
            EnableRaisingEvents = enableRaisingEvents;
        }

        public IObservable<ContainerKey> ItemsAdded
        {
            get { return _itemsAdded; }
        }

        public IObservable<ContainerKey> ItemsDeleted
        {
            get { return _itemsDeleted; }
        }

        public bool EnableRaisingEvents
        {
            get { return _watcher != null && _watcher.EnableRaisingEvents; }
            set
            {
                if (_watcher != null)
                    _watcher.EnableRaisingEvents = value;
            }
        }

        private ContainerKey KeyOf(string name)
        {
            var id = _byFolder ? name : Path.GetFileNameWithoutExtension(name);
            return ContainerKey.Create(_containerType, FileNameConverter.FilenameToVariant(id));
        }

        public void Dispose()
        {
            if (_watcher != null)
                _watcher.Dispose();
            _itemsAdded.OnCompleted();
            _itemsDeleted.OnCompleted();
        }
    }
}
