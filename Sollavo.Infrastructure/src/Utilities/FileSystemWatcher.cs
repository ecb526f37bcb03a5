/*
 * Watches one file through System.IO's watcher and re-raises its create, change and delete
 * notifications as a single FileChanged event. SetupWatcher must be called before any event can
 * arrive.
 */
using System;
using System.IO;

namespace Sollavo.Infrastructure.Utilities
{
    public class FileSystemWatcher : IFileSystemWatcher
    {
        public event EventHandler FileChanged;
        private System.IO.FileSystemWatcher _fileWatcher;
        private readonly IFileSystem _fileSystem;

        public FileSystemWatcher(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }
        /// <summary>
        /// Sets up a FileSystemWatcher instance to watch over fileToWatch
        /// </summary>
        public void SetupWatcher(string fileToWatch)
        {
            // The System.IO watcher rejects a folder that does not exist, so the containing folder
            // is created when the file is absent; the file itself need not exist.
            if (!_fileSystem.HasFile(fileToWatch))
            {
                _fileSystem.CreateContainerDirectory(fileToWatch);
            }

            // The file name is the filter, so only that file in the folder raises events.
            _fileWatcher = new System.IO.FileSystemWatcher(Path.GetDirectoryName(fileToWatch), Path.GetFileName(fileToWatch));
            _fileWatcher.Created += UpdateWatchedFile;
            _fileWatcher.Changed += UpdateWatchedFile;
            _fileWatcher.Deleted += UpdateWatchedFile;
            _fileWatcher.EnableRaisingEvents = true;
        }

        private void UpdateWatchedFile(object sender, FileSystemEventArgs e)
        {
            // Passes the inner watcher as sender and the original event args unchanged.
            FileChanged.RaiseEvent(sender, e);
        }
    }
}
