using System;
using System.IO;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// The members of FileSystemWatcher, as an interface so code can be given a substitute.
	/// </summary>
	public interface IFileSystemWatcher : IDisposable
	{
		NotifyFilters NotifyFilter { get; set; }

		bool EnableRaisingEvents { get; set; }

		string Filter { get; set; }

		bool IncludeSubdirectories { get; set; }

		int InternalBufferSize { get; set; }

		string Path { get; set; }

		WaitForChangedResult WaitForChanged(WatcherChangeTypes changeType);

		WaitForChangedResult WaitForChanged(WatcherChangeTypes changeType, int timeout);

		event FileSystemEventHandler Changed;

		event FileSystemEventHandler Created;

		event FileSystemEventHandler Deleted;

		event RenamedEventHandler Renamed;

		event ErrorEventHandler Error;
	}
}
