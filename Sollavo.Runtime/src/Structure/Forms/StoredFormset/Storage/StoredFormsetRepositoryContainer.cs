/*
 * Presents the "Formset"-type children of a container as a formset repository: descriptor queries,
 * an item provider, metadata updates and saves. Container add/delete notifications are translated
 * into FormsetId streams through two subjects. Keys whose item id is not GUID text produce null
 * ids. Each read of StoredFormsets or FormsetDescriptors builds a fresh adapter over the
 * container's current children. Dispose disposes the notifier and then completes both subjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Core.Metadata;
using Sollavo.Core.Collections;
using Sollavo.Core.Extensions;
using System.Reactive.Subjects;
using System.Reactive;

using System.Reactive.Concurrency;
using System.Reactive.Disposables;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
	public class StoredFormsetRepositoryContainer : IStoredFormsetRepository, IDisposable
	{
		private const string ItemType = "Formset";

		private readonly IContainer _container;
		private readonly IContainerObservableChanges<ContainerKey> _containerObservable;
		private readonly IFormsetDataFactory _factory;
		private readonly IArrayCreator _arrayCreator;
	    private readonly Subject<FormsetId> _itemAdded = new Subject<FormsetId>();
	    private readonly Subject<FormsetId> _itemDeleted = new Subject<FormsetId>();

	    public StoredFormsetRepositoryContainer(
			IFormsetDataFactory factory,
			IContainer container,
			IContainerObservableChanges<ContainerKey> containerObservable,
			IArrayCreator arrayCreator)
		{
			_factory = factory;
			_arrayCreator = arrayCreator;
			_container = container;
			_containerObservable = containerObservable;
		    if (_containerObservable != null)
		    {
		        // QueryForId can return null, so subscribers may receive null ids.
		        _containerObservable.ItemsAdded.Subscribe(i => _itemAdded.OnNext(QueryForId(i)));
		        _containerObservable.ItemsDeleted.Subscribe(i => _itemDeleted.OnNext(QueryForId(i)));
		    }
            Connected = new Subject<bool>();
		}

		private static FormsetId QueryForId(ContainerKey key)
		{
			// For example, an item id of "abc" fails Guid.TryParse and yields null, as does an
			// empty id.
			var keystring = key.ItemId.AsString;
			if (string.IsNullOrEmpty(keystring))
				return null;
			Guid id;
            return Guid.TryParse(keystring, out id) ? new FormsetId(id) : null;
		}

		public IQueryable<IFormsetDescriptor> FormsetDescriptors
		{
			get { 
				var itemDescriptor = new ContainerItemDescriptorAdapter(_container.ChildrenOfType(ItemType));
                return itemDescriptor.QueryableItems;
			}
		}

		public IItemProvider<FormsetId, IStoredFormset> StoredFormsets
		{
			get { 
                return new StoredFormsetItemProviderAdapter(_factory, _container.ChildrenOfType(ItemType), _arrayCreator);
			}
		}

		public IObservable<bool> Connected
		{
			get;
			private set;
		}

		public void UpdateFormsetDescriptor(IFormsetDescriptor descriptor)
		{
			// get the item from the storage provider...
			var item = _container.ChildrenOfType(ItemType).GetItem(descriptor.Id.ToContainerKey(ItemType));

			// save the descriptors metadata to the item
			item.SaveMetadata(descriptor.Metadata.AsItemProvider());
		}

		public IFormsetDescriptor GetDescriptorById(FormsetId id)
		{
            // Scans the descriptors in order and returns null when no descriptor matches.
            return FormsetDescriptors.FirstOrDefault(d => d.Id.Equals(id));
		}

        public IEnumerable<IFormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids)
        {
            // The ids are materialized once, but Select is lazy: each descriptor is looked up,
            // with its own scan, only when enumerated, and unknown ids give null entries.
            return (ids as List<FormsetId> ?? ids.ToList()).Select(id => GetDescriptorById(id));
        }

	    public void Save(IPersistableFormsetData peristableData)
	    {

            bool created;
            // GetOrCreateItem creates the container entry if it is missing, so Save works for both
            // new and existing formsets.
            var item = StoredFormsets.GetOrCreateItem(peristableData.Id, out created);
			var storedFormset = item as StoredFormsetContainerAdapter;
	        storedFormset.Save(peristableData.Data);
		}

        public void Dispose()
        {
            if (_containerObservable != null)
                _containerObservable.Dispose();
            // Completing the subjects after the notifier is disposed tells subscribers that no
            // further ids will arrive.
            _itemAdded.OnCompleted();
            _itemDeleted.OnCompleted();
        }

	    public IObservable<FormsetId> ItemsAdded
	    {
            get { return _itemAdded; }
	    }

	    public IObservable<FormsetId> ItemsDeleted
	    {
            get { return _itemDeleted; }
	    }

        #region Not Implemented

	    public IObservable<FormsetId> ItemsModified { get { throw new NotImplementedException();}}

        #endregion

    }
}
