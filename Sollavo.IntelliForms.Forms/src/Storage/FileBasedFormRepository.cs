using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Document;
using Sollavo.Core.IO.Records;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Storage;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// The stored forms of one folder (a client's forms, or the profiles): one file per form,
	/// named by its id and the form extension, and a lock file (id plus .iflock) for each lock
	/// taken on a name in the folder. The Id of the repository is the folder's name.
	/// </summary>
	public class FileBasedFormRepository : IFormRepository
	{
		private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

		private const string LockingApplication = "IntelliForms";

		private readonly string _directoryPath;
		private readonly IFileSystemObservableWatcher _watcher;
		private readonly IFileSystemObservableWatcher _lockWatcher;
		private readonly FileBasedAsyncItemsProvider _items;

		public FileBasedFormRepository(
			string directoryPath,
			IFileSystemObservableWatcher watcher,
			IFileSystemObservableWatcher lockWatcher,
			string formExtension,
			IMetadataSerializer metadataSerializer,
			Func<string, IFormDescriptor> descriptorGenerator)
		{
			_directoryPath = directoryPath;
			_watcher = watcher;
			_lockWatcher = lockWatcher;
			_items = new FileBasedAsyncItemsProvider(directoryPath, formExtension, metadataSerializer, descriptorGenerator);
			Id = Path.GetFileName(directoryPath);
		}

		public string Id { get; private set; }

		public IQueryable<IFormDescriptor> Descriptors => DescriptorsAsync.ToEnumerable().AsQueryable();

		/// <summary>
		/// The descriptor of each stored form. A file that has no descriptor, or cannot be read,
		/// is left out of the list and logged.
		/// </summary>
		public IObservable<IFormDescriptor> DescriptorsAsync => _items.Items
			.SelectMany(async item =>
			{
				try
				{
					return await item.LoadDescriptorAsync();
				}
				catch (Exception exception)
				{
					Logger.Warn("The descriptor of '{0}' could not be read: {1}", item.FilePath, exception.Message);
					return null;
				}
			})
			.Where(descriptor => descriptor != null);

		public IAsyncItemProvider<string, IAsyncStoredForm> Items => _items;

		/// <summary>
		/// Writes the descriptor into the stored form of the same id; its data stay as they are.
		/// </summary>
		public Task UpdateDescriptorAsync(IFormDescriptor descriptor) => _items.GetItem(descriptor.Id).UpdateAsync(descriptor);

		public IObservable<string> ItemAdded => _watcher.ItemCreated.Select(Path.GetFileNameWithoutExtension);

		public IObservable<string> ItemDeleted => _watcher.ItemDeleted.Select(Path.GetFileNameWithoutExtension);

		public IObservable<string> ItemModified => _watcher.ItemChanged.Select(Path.GetFileNameWithoutExtension);

		public IObservable<string> Disconnected => _watcher.Disconnected;

		public Task<IFormDescriptor> GetDescriptorByIdAsync(string id) => _items.GetItem(id).LoadDescriptorAsync();

		public IEnumerable<IFormDescriptor> GetDescriptorsById(IEnumerable<string> ids) => Task.WhenAll(ids.Select(GetDescriptorByIdAsync)).Result;

		/// <summary>
		/// The locks held now; the sequence completes after the last lock file of the folder.
		/// </summary>
		public IObservable<Lock> Locks => Observable.Defer(() =>
			GetLockFiles().Select(ReadLock).Where(l => l != null).ToObservable());

		/// <summary>
		/// A lock file is created empty and then written, so a lock is read when its file appears
		/// and again when it is written; a file that cannot be read yet is passed over.
		/// </summary>
		public IObservable<Lock> OnLockAdded => _lockWatcher.ItemCreated.Merge(_lockWatcher.ItemChanged).Select(ReadLock).Where(l => l != null);

		public IObservable<string> OnLockRemoved => _lockWatcher.ItemDeleted.Select(Path.GetFileNameWithoutExtension);

		public bool EnableRaisingEvents
		{
			get { return _watcher.EnableRaisingEvents; }
			set
			{
				_watcher.EnableRaisingEvents = value;
				_lockWatcher.EnableRaisingEvents = value;
			}
		}

		/// <summary>
		/// Creates the lock file of the name, unless one exists: then the result fails with the
		/// holder's lock. This user's own lock (IsMyLock) succeeds with nothing to release, so its
		/// file stays until the first acquire is released. Where the folder takes no lock file (no
		/// write access), the result succeeds without a lock (its value is null), so the work goes
		/// on unlocked.
		/// </summary>
		public Result<IDisposable> TryAcquireLock(string name, string reason)
		{
			var lockPath = GetLockPath(name);
			var newLock = new Lock(name, Environment.UserName, Environment.MachineName, DocumentType.Unknown, LockingApplication, reason);
			try
			{
				using (var stream = new FileStream(lockPath, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
				using (var writer = new StreamWriter(stream))
				{
					writer.Write(JsonConvert.SerializeObject(newLock));
				}
			}
			catch (UnauthorizedAccessException exception)
			{
				Logger.Warn("No lock file could be written for '{0}': {1}", name, exception.Message);
				return new Result<IDisposable>.Success(null);
			}
			catch (IOException exception)
			{
				var heldLock = File.Exists(lockPath) ? ReadLock(lockPath) : null;
				if (heldLock != null && heldLock.IsMyLock())
					return new Result<IDisposable>.Success(Disposable.Empty);
				return new Result<IDisposable>.Failure(exception, heldLock?.ToString() ?? exception.Message);
			}

			return new Result<IDisposable>.Success(Disposable.Create(() => TryRemoveLock(name)));
		}

		public bool TryRemoveLock(string name)
		{
			var lockPath = GetLockPath(name);
			if (!File.Exists(lockPath))
				return false;

			try
			{
				File.Delete(lockPath);
				return true;
			}
			catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
			{
				Logger.Warn("The lock file '{0}' could not be removed: {1}", lockPath, exception.Message);
				return false;
			}
		}

		/// <summary>
		/// Reads the lock of the name from its file; null where there is none.
		/// </summary>
		public Lock GetLockExplicitly(string name)
		{
			var lockPath = GetLockPath(name);
			return File.Exists(lockPath) ? ReadLock(lockPath) : null;
		}

		public bool IsConnected => Directory.Exists(_directoryPath);

		public void Dispose()
		{
			_watcher.Dispose();
			_lockWatcher.Dispose();
		}

		private string GetLockPath(string name) => Path.Combine(_directoryPath, name + "." + RepositoryResolver.LockExtension);

		private IEnumerable<string> GetLockFiles()
		{
			if (!Directory.Exists(_directoryPath))
				return Enumerable.Empty<string>();

			return Directory.EnumerateFiles(_directoryPath, "*." + RepositoryResolver.LockExtension);
		}

		/// <summary>
		/// Null for a lock file that is gone or cannot be read yet (being written).
		/// </summary>
		private static Lock ReadLock(string lockPath)
		{
			try
			{
				using (var stream = new FileStream(lockPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
				using (var reader = new StreamReader(stream))
				{
					return JsonConvert.DeserializeObject<Lock>(reader.ReadToEnd());
				}
			}
			catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is JsonException)
			{
				return null;
			}
		}
	}
}
