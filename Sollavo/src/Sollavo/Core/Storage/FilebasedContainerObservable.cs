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
    /// named after the container type exists there, its direct children are the containers. A type
    /// with an extension ("Formsets.zip") stands for files with that extension, in the folder
    /// named after the type without it when there is one, else in the context's folder. The key is
    /// the container type (without extension) with the child's name (extension removed for files).
    /// Nothing is raised until EnableRaisingEvents.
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
            var extension = Path.GetExtension(typeName);
            var baseName = Path.GetFileNameWithoutExtension(typeName);
            var root = context.Configuration.AsString;
            if (File.Exists(root))
                root = Path.GetDirectoryName(root);

            // Folder containers live in root/<type>; zip containers named "<type>.zip" in
            // root/<type> as <id>.zip, or in root itself when there is no such folder.
            string watched;
            if (typeName.Length > 0 && Directory.Exists(Path.Combine(root, typeName)))
            {
                _byFolder = true;
                watched = Path.Combine(root, typeName);
                _containerType = containerType;
            }
            else
            {
                watched = baseName.Length > 0 && Directory.Exists(Path.Combine(root, baseName))
                    ? Path.Combine(root, baseName)
                    : root;
                _containerType = extension.Length > 0 ? Variant.Create(baseName) : containerType;
            }

            if (string.IsNullOrEmpty(watched) || !Directory.Exists(watched))
                return;

            _watcher = new FileSystemWatcher(watched)
            {
                Filter = _byFolder || extension.Length == 0 ? "*" : "*" + extension,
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
