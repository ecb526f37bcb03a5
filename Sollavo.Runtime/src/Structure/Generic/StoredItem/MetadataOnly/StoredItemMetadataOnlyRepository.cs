/*
 * Keeps a collection of stored items as descriptors in one metadata file under the container's
 * configuration directory. Descriptors are loaded lazily and cached, and the Items provider is
 * built over them. Adapters route saves and deletes back through UpdateDescriptor and
 * DeleteDescriptor, and each change rewrites the whole file unless Batch is set. A file system
 * watcher on the configuration directory drops both caches when something changes there, so the
 * next access reloads from disk. Additions and deletions are published as ids on two observables,
 * which Dispose completes.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Identity;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.MetadataOnly
{
	public class StoredItemMetadataOnlyRepository<T> : StoredItemMetadataOnlyRepository<T, Guid> where T : IMetadataItemProvider, IIdentifiable<Guid>
	{
		public StoredItemMetadataOnlyRepository(IContainerContext containerContext, string filename, T defaultItem)
			: base(containerContext, filename, defaultItem)
		{
		}
	}

	public class StoredItemMetadataOnlyRepository<T, TId> : IStoredItemRepository<T>, IContainerObservableChanges<Variant>, IDisposable, IBatchable
		where T : IMetadataItemProvider,
				  IIdentifiable<TId>
		where TId : IEquatable<TId>, IComparable<TId>
	{
		readonly IContainerContext _containerContext;
		readonly string _filename;
		private readonly StoredItemMetadataReaderWriter _readerWriter;
		readonly object _itemsLockObj = new object();
		readonly object _ensureDescriptorsLock = new object();
		readonly T _defaultItem;
		readonly Subject<Variant> _itemsAdded = new Subject<Variant>();
		readonly Subject<Variant> _itemsDeleted = new Subject<Variant>();

		/// <summary>
		/// Null until first loaded and reset to null by a watcher change; loaded entries are never
		/// null.
		/// </summary>
		IList<IStoredItemDescriptor> _descriptors;

		/// <summary>
		/// Set while Items is being built, so a watcher event raised meanwhile doesn't clear the
		/// caches under construction.
		/// </summary>
		bool _loadingItems;
		IItemProvider<Variant, IStoredItem<T>> _items;

		IObservableFileSystemWatcher _watcher;

		public StoredItemMetadataOnlyRepository(IContainerContext containerContext, string filename, T defaultItem)
		{
			_containerContext = containerContext;
			_filename = filename;
			_defaultItem = defaultItem;
			_readerWriter = new StoredItemMetadataReaderWriter(_containerContext, _filename);
		}

		public IQueryable<IStoredItemDescriptor> Descriptors
		{
			get
			{
				EnsureDescriptorsAreLoaded();

				return _descriptors.AsQueryable();
			}
		}

		void EnsureDescriptorsAreLoaded()
		{
			// The watcher is started before loading, so changes to the file from then on reset the
			// cache.
			InitializeWatcher();

			if (_descriptors == null) //if _item isn't null, then code is already in memory, so nothing to do.
			{
				lock (_ensureDescriptorsLock)
				{
					//another thread may have initializied _items while I was waiting for my turn to lock the response...
					if (_descriptors == null)
					{
						var metaData = _readerWriter.LoadMetadata();

						_descriptors = new List<IStoredItemDescriptor>();

						foreach (var item in metaData.Items.OfType<IStoredItemDescriptor>().Where(i => i != null))
						{
							_descriptors.Add(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// Built on first use over the loaded descriptors. A new item gets a descriptor holding the
		/// default item's metadata and is announced on ItemsAdded; a deleted one on ItemsDeleted.
		/// </summary>
		public IItemProvider<Variant, IStoredItem<T>> Items
		{
			get
			{
				lock (_itemsLockObj)
				{
					if (_items == null)
					{
						_loadingItems = true;
						try
						{
							EnsureDescriptorsAreLoaded();

							// Keyed by id for the provider; ToDictionary throws if two descriptors
							// share an id.
							var descriptors = _descriptors.ToDictionary(itemDescriptor => itemDescriptor.Id);
							var inner = ItemProvider.Create<Variant, IStoredItemDescriptor>(
								id =>
								{
									// A newly requested id gets a descriptor pre-filled with the
									// default item's metadata and appended to the cached list. It
									// is written only by a later Save.
									var descriptor = CreateDescriptor(id);
									ItemCreated(descriptor);
									return descriptor;
								},
								null,
								descriptor => _itemsDeleted.OnNext(descriptor.Id),
								descriptors);
							_items = new StoredItemItemProviderMetadataOnlyAdapter<T, TId>(inner, this);
						}
						finally
						{
							_loadingItems = false;
						}
					}

					return _items;
				}
			}
		}

		public void UpdateDescriptor(IStoredItemDescriptor descriptor)
		{
			descriptor.Metadata.PrepareForSave();
			// GetDescriptorById loads the descriptors, so it runs before _descriptors is read.
			var existing = GetDescriptorById(descriptor.Id);
			// When no descriptor has this id, existing is null and IndexOf gives -1, so the
			// descriptor is appended.
			var index = _descriptors.IndexOf(existing);
			if (index >= 0)
				_descriptors[index] = descriptor;
			else
				_descriptors.Add(descriptor);
			Save();
		}

		public IStoredItemDescriptor GetDescriptorById(Variant id)
		{
			EnsureDescriptorsAreLoaded();

			return _descriptors.FirstOrDefault(d => d.Id.Equals(id));
		}

		internal void Save()
		{
			// While Batch is true nothing is written. Update calls Save too, so Batch must be
			// cleared before Update writes the accumulated changes.
			if (Batch)
				return;

			if (_descriptors == null)
				return;

			var dict = _descriptors.ToDictionary(itemDescriptor => itemDescriptor.Id);

			// The writer only reads this provider, so its create callback should never run.
			var collection = ItemProvider.Create<Variant, IStoredItemDescriptor>(id => { throw new Exception("This is not expected"); }, null, null, dict);

			_readerWriter.SaveMetadata(collection);
		}

		internal bool DeleteDescriptor(IStoredItemDescriptor descriptor)
		{
			var existing = GetDescriptorById(descriptor.Id);
			var result = _descriptors.Remove(existing);

			// Also removes the id from the item provider when one has been built.
			_items?.Delete(descriptor.Id);

			// The file is rewritten only when a descriptor was actually removed.
			if (result)
				Save();

			return result;
		}

		public void Dispose()
		{
			_itemsAdded.OnCompleted();
			_itemsDeleted.OnCompleted();
		}

		public IObservable<Variant> ItemsAdded
		{
			get { return _itemsAdded; }
		}

		public IObservable<Variant> ItemsDeleted
		{
			get { return _itemsDeleted; }
		}

		public bool Batch { get; set; }

		public void Update()
		{
			Save();
		}

		void RefreshItems()
		{
			_items = null;
			_descriptors = null;
		}

		void InitializeWatcher()
		{
			if (_watcher == null)
			{
				_watcher = SharedFileSystemWatcher.Default.Watch(_containerContext.Configuration.AsString);
				// Any change in the watched directory, not only to this file, clears the caches
				// unless Items is being built.
				_watcher.Changed.Subscribe(item =>
					{
						if (_loadingItems == false)
						{
							RefreshItems();
						}
					});
			}
		}

		public IObservableFileSystemWatcher Watcher
		{
			get { InitializeWatcher(); return _watcher; }
		}

		IStoredItemDescriptor CreateDescriptor(Variant id)
		{
			var result = new StoredItemDescriptor(id);

			if(_defaultItem != null)
				result.Metadata.CopyFrom(_defaultItem.MetadataValues);

			_descriptors.Add(result);

			return result;
		}

		void ItemCreated(IStoredItemDescriptor item)
		{
			_itemsAdded.OnNext(item.Id);
		}
	}
}
