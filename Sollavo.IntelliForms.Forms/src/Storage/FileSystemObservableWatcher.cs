/*
 * Turns FileSystemWatcher events for a folder tree into Rx streams of full paths. Every path is
 * delivered on one EventLoopScheduler shared by all instances, so handlers across all watchers run
 * one at a time on a single thread. The root instance owns the watcher and four subjects. Its
 * public streams, and those of the nested adapter returned by GetSubDirectoryWatcher, filter the
 * same subjects down to paths whose parent folder is exactly the watched folder, ignoring case.
 * Watcher errors become messages on Disconnected, which adapters forward. The shared scheduler is
 * reference-counted under a lock by the constructor and Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Sollavo.IntelliForms.Forms.Storage
{
    public class FileSystemObservableWatcher : IFileSystemObservableWatcher
    {
        /// <summary>
        /// Views one nested folder of the root watcher without a FileSystemWatcher of its own. It
        /// filters the root's subjects by folder and relays the root's Disconnected.
        /// _subDirectories holds the path segments below the root, and each level of nesting
        /// appends one segment.
        /// </summary>
        private class SubDirectoryWatcherAdapter : IFileSystemObservableWatcher
        {
            private readonly FileSystemObservableWatcher _rootWatcher;
            private readonly string[] _subDirectories;
            private readonly string _directoryPath;

            private readonly CompositeDisposable _toDispose;
            private readonly Subject<string> _disconnected = new Subject<string>();

            public SubDirectoryWatcherAdapter(FileSystemObservableWatcher rootWatcher, params string[] subDirectories)
            {
                _rootWatcher = rootWatcher;
                _subDirectories = subDirectories;
                // A root of "forms" with the segments "a" and "b" gives "forms\a\b" on Windows,
                // the folder in which events must sit directly.
                _directoryPath = Path.Combine(new[] {rootWatcher._directoryPath}.Concat(subDirectories).ToArray());

                // The subscription forwards the root's Disconnected messages into this adapter's
                // own subject. Disposing the composite stops that forwarding and releases the
                // adapter's subject, and leaves the root's subject untouched.
                _toDispose = new CompositeDisposable(rootWatcher._disconnected.Subscribe(_disconnected), _disconnected);
            }

            public bool EnableRaisingEvents
            {
                get { throw new NotImplementedException("Not needed at subdirectory level."); }
                set { throw new NotImplementedException("Not needed at subdirectory level."); }
            }

            public void Dispose()
            {
                _toDispose.Dispose();
            }

            /// <summary>
            /// Child adapters join this adapter's disposables, so disposing a parent adapter
            /// disposes every adapter created from it.
            /// </summary>
            public IFileSystemObservableWatcher GetSubDirectoryWatcher(string subDirectoryName)
            {
                var subDirectoryWatcher = new SubDirectoryWatcherAdapter(_rootWatcher, _subDirectories.Concat(new[] {subDirectoryName}).ToArray());
                _toDispose.Add(subDirectoryWatcher);
                return subDirectoryWatcher;
            }

            /// <summary>
            /// Events from deeper folders are dropped, because only the exact parent folder
            /// matches.
            /// </summary>
            public IObservable<string> ItemCreated
                => _rootWatcher._itemCreated.Where(path => _directoryPath.Equals(Path.GetDirectoryName(path), StringComparison.OrdinalIgnoreCase));

            public IObservable<string> ItemDeleted
                => _rootWatcher._itemDeleted.Where(path => _directoryPath.Equals(Path.GetDirectoryName(path), StringComparison.OrdinalIgnoreCase));

            public IObservable<string> ItemChanged
                => _rootWatcher._itemChanged.Where(path => _directoryPath.Equals(Path.GetDirectoryName(path), StringComparison.OrdinalIgnoreCase));

            public IObservable<string> Disconnected => _disconnected;
        }

        /// <summary>
        /// Shared by all instances; _schedulerUsages counts the instances using it besides the first.
        /// </summary>
        private static EventLoopScheduler _scheduler;
        /// <summary>
        /// The count is 0 while a single instance uses the scheduler, so with three live instances
        /// it holds 2.
        /// </summary>
        private static int _schedulerUsages;
        private static readonly object SchedulerLock = new object();

        private readonly string _directoryPath;

        private readonly Subject<string> _itemCreated = new Subject<string>();
        private readonly Subject<string> _itemDeleted = new Subject<string>();
        private readonly Subject<string> _itemChanged = new Subject<string>();
        private readonly Subject<string> _disconnected = new Subject<string>();

        private readonly FileSystemWatcher _watcher;
        private readonly CompositeDisposable _toDispose;

        /// <summary>
        /// Watches the folder and its subfolders for names that match the filter, and hands the
        /// full paths of the changes on through the shared scheduler, one at a time. A rename
        /// counts as the old name deleted and the new one created; where an extension is given,
        /// only for the names that carry it (a file saved under a temporary name and renamed to
        /// the form's name is reported as created).
        /// </summary>
        public FileSystemObservableWatcher(string directoryPath, string filter, NotifyFilters notifyFilters, string extension)
        {
            _directoryPath = directoryPath;

            // The first constructor to run while no scheduler exists creates one and resets the
            // count; each later constructor only increments the count.
            lock (SchedulerLock)
            {
                if (_scheduler == null)
                {
                    _scheduler = new EventLoopScheduler();
                    _schedulerUsages = 0;
                }
                else
                {
                    _schedulerUsages++;
                }
            }

            // Subfolders are included, so the one root watcher can feed every adapter built on it.
            _watcher = new FileSystemWatcher(directoryPath, filter)
            {
                NotifyFilter = notifyFilters,
                IncludeSubdirectories = true,
            };

            // A null extension accepts every path. Otherwise "ifx" matches "x.IFX" but not
            // "x.ifx.tmp", because only the last extension counts.
            Func<string, bool> hasExtension = path => extension == null
                || string.Equals(Path.GetExtension(path), "." + extension, StringComparison.OrdinalIgnoreCase);

            // Each event stream moves onto the shared scheduler before it feeds a subject, so
            // subject subscribers never run on the watcher's own callback threads. The composite
            // disposes the subjects without completing them, so subscribers receive no
            // OnCompleted.
            _toDispose = new CompositeDisposable(
                Observable.FromEventPattern<FileSystemEventHandler, FileSystemEventArgs>(h => _watcher.Created += h, h => _watcher.Created -= h)
                    .ObserveOn(_scheduler).Subscribe(e => _itemCreated.OnNext(e.EventArgs.FullPath)),
                Observable.FromEventPattern<FileSystemEventHandler, FileSystemEventArgs>(h => _watcher.Deleted += h, h => _watcher.Deleted -= h)
                    .ObserveOn(_scheduler).Subscribe(e => _itemDeleted.OnNext(e.EventArgs.FullPath)),
                Observable.FromEventPattern<FileSystemEventHandler, FileSystemEventArgs>(h => _watcher.Changed += h, h => _watcher.Changed -= h)
                    .ObserveOn(_scheduler).Subscribe(e => _itemChanged.OnNext(e.EventArgs.FullPath)),
                Observable.FromEventPattern<RenamedEventHandler, RenamedEventArgs>(h => _watcher.Renamed += h, h => _watcher.Renamed -= h)
                    .ObserveOn(_scheduler).Subscribe(e =>
                    {
                        // The deletion of the old name is pushed before the creation of the new
                        // one, so subscribers see the delete first.
                        if (hasExtension(e.EventArgs.OldFullPath))
                            _itemDeleted.OnNext(e.EventArgs.OldFullPath);
                        if (hasExtension(e.EventArgs.FullPath))
                            _itemCreated.OnNext(e.EventArgs.FullPath);
                    }),
                Observable.FromEventPattern<ErrorEventHandler, ErrorEventArgs>(h => _watcher.Error += h, h => _watcher.Error -= h)
                    .ObserveOn(_scheduler).Subscribe(e => _disconnected.OnNext(e.EventArgs.GetException().Message)),
                _watcher,
                _itemCreated,
                _itemDeleted,
                _itemChanged,
                _disconnected);

            // Raising starts only after every handler is attached, so no event fires before its
            // subscription exists.
            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Passes a single segment; deeper levels come from the adapter's own
        /// GetSubDirectoryWatcher. The root keeps no reference to the adapter, so the caller
        /// disposes it.
        /// </summary>
        public IFileSystemObservableWatcher GetSubDirectoryWatcher(string subDirectoryName)
        {
            return new SubDirectoryWatcherAdapter(this, subDirectoryName);
        }

        /// <summary>
        /// Only files directly in the root folder pass this filter; events from subfolders reach
        /// subscribers only through adapters.
        /// </summary>
        public IObservable<string> ItemCreated => _itemCreated.Where(path => _directoryPath.Equals(Path.GetDirectoryName(path), StringComparison.OrdinalIgnoreCase));

        public IObservable<string> ItemDeleted => _itemDeleted.Where(path => _directoryPath.Equals(Path.GetDirectoryName(path), StringComparison.OrdinalIgnoreCase));

        public IObservable<string> ItemChanged => _itemChanged.Where(path => _directoryPath.Equals(Path.GetDirectoryName(path), StringComparison.OrdinalIgnoreCase));

        public IObservable<string> Disconnected => _disconnected;

        public bool EnableRaisingEvents
        {
            get { return _watcher.EnableRaisingEvents; }
            set { _watcher.EnableRaisingEvents = value; }
        }

        public void Dispose()
        {
            lock (SchedulerLock)
            {
                // The decrement happens after the test, so the instance that sees 0 disposes the
                // scheduler and clears it. With two instances, the count goes from 1 to 0 on the
                // first Dispose, then from 0 to -1 with disposal on the second. The next
                // constructor then starts a fresh scheduler.
                if (_schedulerUsages-- == 0)
                {
                    _scheduler.Dispose();
                    _scheduler = null;
                }
            }

            _toDispose.Dispose();
        }
    }
}
