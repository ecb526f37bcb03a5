using System;
using System.IO;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// The events of a file system watcher on a folder and everything below it, as observables.
	/// Disposing it stops this user's watch.
	/// </summary>
	public interface IObservableFileSystemWatcher : IDisposable
	{
		string Path { get; }

		IObservable<FileSystemEventArgs> Created { get; }

		IObservable<FileSystemEventArgs> Deleted { get; }

		IObservable<FileSystemEventArgs> Changed { get; }

		IObservable<RenamedEventArgs> Renamed { get; }
	}
}
