/*
 * Wraps a System.IO.FileSystemWatcher behind the IFileSystemWatcher interface, forwarding each
 * property, both WaitForChanged calls, Dispose and every event subscription straight to the
 * wrapped instance. Handlers added through the proxy are attached to the inner watcher itself, so
 * they fire on its events, and removing them through the proxy detaches them from it. Implicit
 * conversions in both directions let a proxy and a watcher stand in for each other; converting a
 * watcher builds a new proxy each time, while converting a proxy back returns the same wrapped
 * watcher.
 */
using System;

namespace Sollavo.Core.IO
{
    using System.IO;
    public class FileSystemWatcherProxy : IFileSystemWatcher
    {
        /// <summary>
        /// Assigned only in the constructor, where null is rejected, so every forwarding member can
        /// dereference it.
        /// </summary>
        FileSystemWatcher _inner;

        public FileSystemWatcherProxy(FileSystemWatcher inner)
        {
            if (inner == null) 
                throw new ArgumentNullException("inner", "inner is null.");
            _inner = inner;
        }

        
        public NotifyFilters NotifyFilter { 
            get { return _inner.NotifyFilter; }
            set { _inner.NotifyFilter = value; }
        }


        public bool EnableRaisingEvents { 
            get { return _inner.EnableRaisingEvents; }
            set { _inner.EnableRaisingEvents = value;}
        }

        public string Filter { 
            get { return _inner.Filter; }
            set { _inner.Filter = value; }
        }

        public bool IncludeSubdirectories { 
            get { return _inner.IncludeSubdirectories; }
            set { _inner.IncludeSubdirectories = value; }
        }

        public int InternalBufferSize { 
            get { return _inner.InternalBufferSize; }
            set { _inner.InternalBufferSize = value; }
        }

        public string Path { 
            get { return _inner.Path; }
            set { _inner.Path = value; }
        }

        /// <summary>
        /// Blocks the calling thread until a change of the given kind occurs.
        /// </summary>
        public WaitForChangedResult WaitForChanged(WatcherChangeTypes changeType)
        {
            return _inner.WaitForChanged(changeType);
        }

        /// <summary>
        /// The timeout is in milliseconds; if it passes first, the returned result has TimedOut
        /// set.
        /// </summary>
        public WaitForChangedResult WaitForChanged(WatcherChangeTypes changeType, int timeout)
        {
            return _inner.WaitForChanged(changeType, timeout);
        }

        /// <summary>
        /// Disposes the wrapped watcher itself, so any other code holding that watcher loses it
        /// too.
        /// </summary>
        public void Dispose()
        {
            _inner.Dispose();
        }

        public event FileSystemEventHandler Changed
        {
            add
            {
                _inner.Changed += value;
            }
            remove
            {
                _inner.Changed -= value;
            }
        }

        public event FileSystemEventHandler Created
        {
            add
            {
                _inner.Created += value;
            }
            remove
            {
                _inner.Created -= value;
            }
        }

        public event FileSystemEventHandler Deleted
        {
            add
            {
                _inner.Deleted += value;
            }
            remove
            {
                _inner.Deleted -= value;
            }
        }

        public event RenamedEventHandler Renamed
        {
            add
            {
                _inner.Renamed += value;
            }
            remove
            {
                _inner.Renamed -= value;
            }
        }

        public event ErrorEventHandler Error
        {
            add
            {
                _inner.Error += value;
            }
            remove
            {
                _inner.Error -= value;
            }
        }

        public static implicit operator FileSystemWatcher(FileSystemWatcherProxy proxy)
        {
            return proxy._inner;
        }

        /// <summary>
        /// A null watcher reaches the constructor and raises ArgumentNullException.
        /// </summary>
        public static implicit operator FileSystemWatcherProxy (FileSystemWatcher watcher)
        {
            return new FileSystemWatcherProxy(watcher);
        }
    }
}
