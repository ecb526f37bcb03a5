/*
 * Reference-counts one FileSystemWatcher per full folder path so that many watches share its
 * events. Under the lock, Watch builds the watcher and its four published streams on first use and
 * raises the user count; each returned FolderWatch holds that entry. Disposing a watch calls
 * Release, which lowers the count and, at zero, removes and disposes the watcher. Watches of
 * missing folders hold no entry and never reach Release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// Hands out watches on folders and shares one FileSystemWatcher among all watches of the
	/// same folder; the watcher is disposed when the last watch is. A folder that does not exist
	/// gives a watch that never reports anything.
	/// </summary>
	public class SharedFileSystemWatcher
	{
		public static readonly SharedFileSystemWatcher Default = new SharedFileSystemWatcher();

		private readonly object _sync = new object();
		/// <summary>
		/// Keyed by full path and compared ignoring case, so "C:\Data" and "c:\data" share one
		/// watcher.
		/// </summary>
		private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

		private sealed class Entry
		{
			public FileSystemWatcher Watcher;
			public int Users;
			public IObservable<FileSystemEventArgs> Created;
			public IObservable<FileSystemEventArgs> Deleted;
			public IObservable<FileSystemEventArgs> Changed;
			public IObservable<RenamedEventArgs> Renamed;
		}

		private sealed class FolderWatch : IObservableFileSystemWatcher
		{
			private readonly SharedFileSystemWatcher _owner;
			private readonly Entry _entry;
			/// <summary>
			/// Guards Dispose so that a watch disposed twice lowers the shared user count only
			/// once.
			/// </summary>
			private bool _disposed;

			public FolderWatch(SharedFileSystemWatcher owner, string path, Entry entry)
			{
				_owner = owner;
				Path = path;
				_entry = entry;
			}

			public string Path { get; }

			/// <summary>
			/// A watch without an entry gives a Never stream, which neither emits nor completes.
			/// </summary>
			public IObservable<FileSystemEventArgs> Created => _entry?.Created ?? Observable.Never<FileSystemEventArgs>();

			public IObservable<FileSystemEventArgs> Deleted => _entry?.Deleted ?? Observable.Never<FileSystemEventArgs>();

			public IObservable<FileSystemEventArgs> Changed => _entry?.Changed ?? Observable.Never<FileSystemEventArgs>();

			public IObservable<RenamedEventArgs> Renamed => _entry?.Renamed ?? Observable.Never<RenamedEventArgs>();

			public void Dispose()
			{
				if (_disposed)
					return;
				_disposed = true;
				if (_entry != null)
					_owner.Release(Path);
			}
		}

		public IObservableFileSystemWatcher Watch(string path)
		{
			// Relative paths resolve against the current directory, so "logs" and its full form
			// map to the same key.
			var fullPath = System.IO.Path.GetFullPath(path);
			if (!Directory.Exists(fullPath))
				return new FolderWatch(this, fullPath, null);

			lock (_sync)
			{
				Entry entry;
				if (!_entries.TryGetValue(fullPath, out entry))
				{
					var watcher = new FileSystemWatcher(fullPath)
					{
						IncludeSubdirectories = true,
						NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size,
					};
					entry = new Entry
					{
						Watcher = watcher,
						Created = Events(watcher, "Created"),
						Deleted = Events(watcher, "Deleted"),
						Changed = Events(watcher, "Changed"),
						Renamed = Observable.FromEventPattern<RenamedEventHandler, RenamedEventArgs>(
								h => watcher.Renamed += h, h => watcher.Renamed -= h)
							.Select(e => e.EventArgs).Publish().RefCount(),
					};
					watcher.EnableRaisingEvents = true;
					_entries.Add(fullPath, entry);
				}
				entry.Users++;
				return new FolderWatch(this, fullPath, entry);
			}
		}

		/// <summary>
		/// Publish().RefCount() makes every subscriber share one handler on the watcher event: it
		/// is attached at the first subscription and detached when the last one ends. Any name
		/// other than Created or Deleted wires Changed.
		/// </summary>
		private static IObservable<FileSystemEventArgs> Events(FileSystemWatcher watcher, string eventName)
		{
			return Observable.FromEventPattern<FileSystemEventHandler, FileSystemEventArgs>(
					h =>
					{
						switch (eventName)
						{
							case "Created": watcher.Created += h; break;
							case "Deleted": watcher.Deleted += h; break;
							default: watcher.Changed += h; break;
						}
					},
					h =>
					{
						switch (eventName)
						{
							case "Created": watcher.Created -= h; break;
							case "Deleted": watcher.Deleted -= h; break;
							default: watcher.Changed -= h; break;
						}
					})
				.Select(e => e.EventArgs).Publish().RefCount();
		}

		private void Release(string path)
		{
			lock (_sync)
			{
				Entry entry;
				if (!_entries.TryGetValue(path, out entry))
					return;
				// With two watches, the first release drops Users from 2 to 1 and keeps the
				// watcher; the second drops it to 0 and tears it down.
				if (--entry.Users > 0)
					return;
				_entries.Remove(path);
				entry.Watcher.EnableRaisingEvents = false;
				entry.Watcher.Dispose();
			}
		}
	}
}
