/*
 * Treats each immediate subdirectory of a root directory as one repository, keyed by the
 * subdirectory name and built by a generator from that name and the full path. Nothing is cached:
 * every call reads the file system again, and every lookup calls the generator anew. The async
 * methods do their work inside Task.Run, so file-system exceptions reach the caller through the
 * returned task. Items starts a fresh enumeration for each subscriber.
 */
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.IntelliForms.Forms.Storage
{
	/// <summary>
	/// Represents a provider for <see cref="IFormRepository"/>s stored as directories of a directory
	/// </summary>
	internal class DirectoryBasedAsyncRepositoryProvider : IAsyncItemProvider<string, IFormRepository>
	{
		private readonly string _directoryPath;
		/// <summary>
		/// Called as (key, full path). For example, key "A" gives ("A", Path.Combine(root, "A")).
		/// Two lookups of the same key produce two separate generator results.
		/// </summary>
		private readonly Func<string, string, IFormRepository> _subItemGenerator;

		public DirectoryBasedAsyncRepositoryProvider(string directoryPath, Func<string, string, IFormRepository> subItemGenerator)
		{
			_directoryPath = directoryPath;
			_subItemGenerator = subItemGenerator;
		}

		/// <summary>
		/// Each access re-enumerates the directory, and only direct subdirectories are counted.
		/// </summary>
		public int Count => Directory.EnumerateDirectories(_directoryPath).Count();

		public IEnumerable<string> Ids => new DirectoryInfo(_directoryPath).EnumerateDirectories().Select(s => s.Name);

		public IObservable<IFormRepository> Items
		{
			get
			{
				// Each subscription runs its own thread-pool enumeration. Disposing the
				// subscription cancels the token, which is checked before each item, so emission
				// stops between items. If cancellation comes before the task starts, Task.Run
				// skips the body and neither OnCompleted nor OnError is sent.
				return Observable.Create<IFormRepository>(observer =>
				{
					var cts = new CancellationTokenSource();

					Task.Run(() =>
					{
						// Exceptions from enumeration, from the generator or from OnNext all end
						// the sequence through OnError.
						try
						{
							var subDirectories = new DirectoryInfo(_directoryPath).EnumerateDirectories();

							foreach (var subDirectory in subDirectories)
							{
								if (cts.IsCancellationRequested)
									return;

								observer.OnNext(_subItemGenerator(subDirectory.Name, subDirectory.FullName));
							}

							observer.OnCompleted();
						}
						catch (Exception exc)
						{
							observer.OnError(exc);
						}
					}, cts.Token);

					return new CancellationDisposable(cts);
				});
			}
		}

		public Task<IFormRepository> GetItemAsync(string key)
		{
			return Task.Run(() =>
			{
				string directory = Path.Combine(_directoryPath, key);
				// An absent key yields a null result rather than an exception.
				if (!Directory.Exists(directory))
					return null;

				return _subItemGenerator(key, directory);
			});
		}

		public Task<Tuple<bool, IFormRepository>> GetOrCreateItemAsync(string key)
		{
			return Task.Run(() =>
			{
				string directory = Path.Combine(_directoryPath, key);
				var isNew = false;
				if (!Directory.Exists(directory))
				{
					StorageUtils.CreateReadWriteDirectory(directory);
					// Tells the caller that this call created the directory. An existing directory
					// is reused and reported as false.
					isNew = true;
				}

				return new Tuple<bool, IFormRepository>(isNew, _subItemGenerator(key, directory));
			});
		}

		public Task CreateItemAsync(string key)
		{
			return Task.Run(() =>
			{
				string directory = Path.Combine(_directoryPath, key);
				// A duplicate key faults the returned task with ArgumentException. The generator
				// is not called here.
				if (Directory.Exists(directory))
					throw new ArgumentException("An item with the same key already exists");

				StorageUtils.CreateReadWriteDirectory(directory);
			});
		}

		public Task ChangeKeyAsync(string oldKey, string newKey)
		{
			// Directory.Move fails if oldKey is missing or newKey already exists, and the failure
			// surfaces through the task.
			return Task.Run(() => Directory.Move(Path.Combine(_directoryPath, oldKey), Path.Combine(_directoryPath, newKey)));
		}

		public Task DeleteAsync(string key)
		{
			// The recursive flag also deletes everything inside the item's directory.
			return Task.Run(() => Directory.Delete(Path.Combine(_directoryPath, key), true));
		}

		public bool IsReadOnly => false;
	}
}
