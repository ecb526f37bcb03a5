using System;
using System.IO;
using System.Threading;
using Sollavo.Core.Properties;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// A file stream whose writes replace the target file whole or not at all. When
	/// Settings.EnableAtomicFileStream is on, a writer works on a temporary file next to the
	/// target; <see cref="Complete" /> marks the data finished, and on dispose a finished file is
	/// moved first to a pending name and then over the target, while an unfinished one is
	/// deleted. A reader that finds a pending file left by an interrupted commit finishes the
	/// move first. With the setting off, writes go straight to the target.
	/// </summary>
	public class AtomicFileStream : FileStream
	{
		private const string TempSuffix = ".atomic-tmp";
		private const string PendingSuffix = ".atomic-pending";
		private static readonly TimeSpan RetryInterval = TimeSpan.FromMilliseconds(50);

		private readonly string _targetPath;
		private readonly string _tempPath;
		private bool _completed;
		private TimeSpan _waitForCommit;
		private bool _disposed;

		private AtomicFileStream(string targetPath, string writePath, FileMode mode, FileAccess access)
			: base(writePath, mode, access, FileShare.None)
		{
			_targetPath = targetPath;
			_tempPath = writePath == targetPath ? null : writePath;
		}

		/// <summary>
		/// The file the data is for.
		/// </summary>
		public string TargetPath => _targetPath;

		public bool IsCompleted => _completed;

		private static bool Enabled => Settings.Default.EnableAtomicFileStream;

		private static string PendingPath(string path) => path + PendingSuffix;

		/// <summary>
		/// Opens a new, empty file for writing.
		/// </summary>
		public static AtomicFileStream OpenWrite(string path)
		{
			var fullPath = Path.GetFullPath(path);
			if (!Enabled)
				return new AtomicFileStream(fullPath, fullPath, FileMode.Create, FileAccess.Write);

			return new AtomicFileStream(fullPath, fullPath + TempSuffix, FileMode.Create, FileAccess.Write);
		}

		/// <summary>
		/// Opens a copy of the file (empty when there is none) for reading and writing; the
		/// changes replace the file once completed.
		/// </summary>
		public static AtomicFileStream OpenReadWrite(string path)
		{
			var fullPath = Path.GetFullPath(path);
			if (!Enabled)
				return new AtomicFileStream(fullPath, fullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

			RecoverPending(fullPath);
			var tempPath = fullPath + TempSuffix;
			if (File.Exists(fullPath))
				File.Copy(fullPath, tempPath, true);
			else if (File.Exists(tempPath))
				File.Delete(tempPath);

			return new AtomicFileStream(fullPath, tempPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		}

		/// <summary>
		/// Opens the file for reading, retrying while it is locked until waitForOpen has passed
		/// (Settings.DefaultAtomicFileStreamOpenReadTimeout when null).
		/// </summary>
		public static FileStream OpenRead(string path, TimeSpan? waitForOpen = null, bool attemptRecovery = true, FileMode mode = FileMode.Open)
		{
			var fullPath = Path.GetFullPath(path);
			if (attemptRecovery && Enabled)
				RecoverPending(fullPath);

			var wait = waitForOpen ?? Settings.Default.DefaultAtomicFileStreamOpenReadTimeout;
			return Retry(wait, () => new FileStream(fullPath, mode, FileAccess.Read, FileShare.Read));
		}

		/// <summary>
		/// Marks the data as whole; it replaces the target when the stream is disposed, retrying
		/// while the target is locked until waitForCommit has passed
		/// (Settings.DefaultAtomicFileStreamCompleteTimeout when null).
		/// </summary>
		public void Complete(TimeSpan? waitForCommit = null)
		{
			Flush(true);
			_waitForCommit = waitForCommit ?? Settings.Default.DefaultAtomicFileStreamCompleteTimeout;
			_completed = true;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposing || _disposed || _tempPath == null)
				return;
			_disposed = true;

			if (!_completed)
			{
				TryDelete(_tempPath);
				return;
			}

			var pending = PendingPath(_targetPath);
			File.Move(_tempPath, pending, true);
			Retry(_waitForCommit, () =>
			{
				File.Move(pending, _targetPath, true);
				return true;
			});
		}

		/// <summary>
		/// Finishes a commit that was cut off after the data was complete.
		/// </summary>
		private static void RecoverPending(string path)
		{
			var pending = PendingPath(path);
			if (!File.Exists(pending))
				return;
			try
			{
				File.Move(pending, path, true);
			}
			catch (IOException)
			{
				// Another process may be finishing the same commit.
			}
		}

		private static T Retry<T>(TimeSpan wait, Func<T> action)
		{
			var deadline = DateTime.UtcNow + wait;
			while (true)
			{
				try
				{
					return action();
				}
				catch (IOException ex) when (!(ex is FileNotFoundException) && !(ex is DirectoryNotFoundException) && DateTime.UtcNow < deadline)
				{
					Thread.Sleep(RetryInterval);
				}
			}
		}

		private static void TryDelete(string path)
		{
			try
			{
				File.Delete(path);
			}
			catch (IOException)
			{
			}
			catch (UnauthorizedAccessException)
			{
			}
		}
	}
}
