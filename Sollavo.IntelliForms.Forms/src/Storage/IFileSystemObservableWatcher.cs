/*
 * Disposable watcher that reports created, deleted and changed item names and disconnections as
 * observable streams, and can give watchers for subdirectories.
 */
using System;

namespace Sollavo.IntelliForms.Forms.Storage
{
	public interface IFileSystemObservableWatcher : IDisposable
	{
		IFileSystemObservableWatcher GetSubDirectoryWatcher(string subDirectoryName);

		bool EnableRaisingEvents { get; set; }

		IObservable<string> ItemCreated { get; }

		IObservable<string> ItemDeleted { get; }

		IObservable<string> ItemChanged { get; }

		IObservable<string> Disconnected { get; }
	}
}
