/*
 * Serves stored items from the legacy database as a read-only repository. LegacyItemMetadataReader
 * reads the descriptors once, on first use, and they are cached. Descriptors, Items and
 * GetDescriptorById all go through EnsureDescriptorsAreLoaded, so whichever is touched first
 * triggers the read. Items wraps a dictionary of those descriptors in
 * StoredItemItemProviderLegacyAdapter, which is built once and reused. Descriptor updates are
 * refused, and Dispose completes the added and deleted notification streams.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.LegacyBrasaren
{
    /// <summary>
    /// Adapter for Legacy BRASAREN repository for .Net BRASAREN4
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class StoredItemRepositoryLegacy<T> : IStoredItemRepository<T> where T : Core.Metadata.IMetadataItemProvider, Core.IIdentifiable<Guid>
    {
        private readonly LegacyDbContext _dbContext;
        private readonly IMetdataKeysToLegacyColumnNames _tableDescription;
        /// <summary>
        /// Null until the first call that needs descriptors; after that every member reuses it
        /// without reading the database again.
        /// </summary>
        private IEnumerable<IStoredItemDescriptor> _descriptors;
        private IItemProvider<Variant, IStoredItem<T>> _items;

        public StoredItemRepositoryLegacy(LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription)
        {
            _dbContext = dbContext;
            _tableDescription = tableDescription;
        }


        public IQueryable<IStoredItemDescriptor> Descriptors
        {
            get
            {
                EnsureDescriptorsAreLoaded();

                return _descriptors.AsQueryable();
            }
        }

        public IItemProvider<Variant, IStoredItem<T>> Items
        {
            get
            {
                if (_items == null)
                {
                    EnsureDescriptorsAreLoaded();

                    // Keys the descriptors by Id; ToDictionary throws ArgumentException if two
                    // descriptors share an id.
                    var descriptor = _descriptors.ToDictionary(itemDescriptor => itemDescriptor.Id);

                    // The lambda passed here throws whenever the inner provider invokes it, so
                    // items come only from the descriptor dictionary.
                    var inner = ItemProvider.Create<Variant, IStoredItemDescriptor>
                        (id => throw new Exception("This is not expected"), dictionary: descriptor);

                    // No changes are expected in the Descriptors dictionary, therefore we don't need to synchronize it with Items

                    _items = new StoredItemItemProviderLegacyAdapter<T>(_dbContext, _tableDescription, inner);
                }

                return _items;
            }
        }

        private void EnsureDescriptorsAreLoaded()
        {
            if (_descriptors == null)
            {  
                var reader = new LegacyItemMetadataReader(_dbContext, _tableDescription);

                _descriptors = reader.ReadAll();
             }

        }

        public void UpdateDescriptor(IStoredItemDescriptor descriptor)
        {
            throw new NotSupportedException();
        }

        public IStoredItemDescriptor GetDescriptorById(Variant id)
        {
            EnsureDescriptorsAreLoaded();

            // Searches the cached descriptors one by one using Variant equality and returns null
            // when no id matches.
            return _descriptors.FirstOrDefault(d => d.Id.Equals(id));
        }

        public void Dispose()
        {
            // Completing both subjects tells subscribers of ItemsAdded and ItemsDeleted that no
            // more ids will arrive.
            _itemsAdded.OnCompleted();
            _itemsDeleted.OnCompleted();
        }

        private readonly Subject<Variant> _itemsAdded = new Subject<Variant>();
        public IObservable<Variant> ItemsAdded => _itemsAdded;

        private readonly Subject<Variant> _itemsDeleted = new Subject<Variant>();
        public IObservable<Variant> ItemsDeleted => _itemsDeleted;
    }
}
