using System;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    /// <summary>
    /// Reads materialize in-memory decorators over the inner provider. Creates, deletes, key
    /// changes and edits stay local until a commit.
    /// </summary>
    public class MemoryAttachmentProviderDecorator : IItemProvider<Variant, IAttachment>
    {

		public MemoryAttachmentProviderDecorator(IItemProvider<Variant, IAttachment> inner)
		{
			if (inner == null) throw new ArgumentNullException("inner", "inner is null.");
			_inner = inner;
		}

		/// <summary>
		/// A target with the same storage path as the inner provider is committed through the inner
		/// one instead. Local state is kept afterwards on the general path.
		/// </summary>
		public void CommitToProvider(IAttachmentProvider provider)
		{
			var innerAttachmentProvider = _inner as IAttachmentProvider;
            if (innerAttachmentProvider != null && provider.StoragePath.Equals(innerAttachmentProvider.StoragePath))
            // File-based inner providers can commit a final change in a more efficient manner.
            {
                CommitToInnerProvider();
                return;
            }
            // Since the memory container is not a typical item provider, we have to iterate the items and edit each one. 
            foreach (IAttachment memoryAttachment in Items)
            // iterate through the attachments we have in our local cache (MemoryAttachmentProvider) 
            {
                // Make sure the item exists in the provider for which we want to store the data in. (If its changed it should exist here) 
                bool created;
                var attachment = provider.GetOrCreateItem(memoryAttachment.Id, out created);

                // Write metadata
                memoryAttachment.Metadata.ForEach(v => attachment.Metadata[v.Key] = v.Value);

                // Write data
                attachment.WriteData(memoryAttachment.ReadData());
                attachment.SaveMetadata();
            }
            // The list copy lets Delete run without changing the collection being enumerated. The
            // cache is keyed by current id, so a renamed attachment's old id is deleted from the
            // target.
            foreach (IAttachment attachment in provider.Items.ToList())
            {
                MemoryAttachmentDecorator memoryAttachment;
                // Remove any from the persisted store that have been deleted in the memory store.
                if (_items == null || !_items.TryGetValue(attachment.Id, out memoryAttachment) || memoryAttachment == null)
                {
                    provider.Delete(attachment.Id);
                }
            }
		}

        /// <summary>
        /// Order matters: deletes free keys that a rename may take over, renames come before
        /// writes, and Reset runs last.
        /// </summary>
        public void CommitToInnerProvider()
        {
            // Commit delete first
            foreach (var key in deletedKeys)
            {
                _inner.Delete(key);
            }

            // Now commit any modifications
            if (_items != null)
            {
                foreach (var memoryAttachment in _items.Values)
                {
                    // Apply any changes to the key before committing changes as that involves any key change. 
                    if (memoryAttachment.Inner != null && memoryAttachment.Id != memoryAttachment.Inner.Id)
                    {
                        // Renames the inner item first, so the writes below land on it instead of
                        // creating a second item under the new key.
                        _inner.ChangeKey(memoryAttachment.Inner.Id, memoryAttachment.Id);
                    }

                    // Since we have write locks and multiple copies of the same attachments the information we have may be inaccurate.
                    if (memoryAttachment.IsModified)
                    {
                        // Make sure the item exists in the inner provider for which we want to store the data in. (If its changed it should exist here)
                        bool created;
                        var attachment = _inner.GetOrCreateItem(memoryAttachment.Id, out created);
                        // Write data
                        if (memoryAttachment.HasBeenWritten)
                        {
                            attachment.WriteData(memoryAttachment.ReadData());
                        }
                        // Write metadata
                        if (memoryAttachment.MetadataHasChanged)
                        {
                            memoryAttachment.Metadata.ForEach(v => attachment.Metadata[v.Key] = v.Value);
                            // Metadata keys missing from memory are removed from the target. The
                            // array is required because DeleteValue changes the collection being
                            // read.
                            attachment.Metadata
                                // Detect any deleted nodes by locating nodes that exist here, but not in memory.
                                .Select(v=>v.Key).Except(memoryAttachment.Metadata.Select(v=>v.Key))
                                // We must evaluate the query before we modify the collection.
                                .ToArray() 
                                // Delete keys from the metadata
                                .ForEach(k=>attachment.Metadata.DeleteValue(k));
                            // Save after we're done making changes. 
                            attachment.SaveMetadata();
                        }
                    }
                }
            }
            // Discard the local state now that it has been committed.
            Reset();
        }

		private readonly Dictionary<Variant, Variant> changedKeys = new Dictionary<Variant, Variant>();
		private readonly HashSet<Variant> deletedKeys = new HashSet<Variant> ();


        private IItemProvider<Variant, IAttachment> _inner;
        /// <summary>
        /// Represents the inner provider which this one decorates.
        /// </summary>
		public IItemProvider<Variant, IAttachment> Inner
		{
			get { return _inner; }
		}

        /// <summary>
        /// Discards the local changes of the decorator, and optionally attaches it to a new underlying provider.
        /// </summary>
        /// <param name="inner">The inner provider that should be decorated. If NULL is provided, the current inner provider is kept.</param>
		public void Reset(IItemProvider<Variant, IAttachment> inner = null)
		{
            if (inner != null)
                _inner = inner;

			// Reset local items
			if (_items != null)
			{
                // Callers may still hold these decorators. Each is rebased on the inner item with
                // its current id, and Inner becomes null if there is none.
                _items.Values.ForEach(i => i.Reset(_inner.GetItem(i.Id)));
				// Dropping the cache makes the next read materialize items from the inner provider
				// again.
				_items = null;
			}

			deletedKeys.Clear();
			changedKeys.Clear();
		}

		private Dictionary<Variant, MemoryAttachmentDecorator> _items;

        public int Count
        {
            get {
                // Materializes every inner item into the cache to count it.
                return Items.Count();
            }
        }

        public IEnumerable<IAttachment> Items
        {
            get {
                DecorateAllNonLocalItems();
                return _items != null ? _items.Values.ToArray() : Enumerable.Empty<IAttachment>();
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public IEnumerable<IAttachment> SortedItems
        {
            get {
                return Items.OrderBy(i => i.Id);
            }
        }

        public IAttachment GetItem(Variant key)
        {
            MemoryAttachmentDecorator localAttachment;
			// first, search the local cache for the described item
            if (_items != null && _items.TryGetValue(key, out localAttachment))
                return localAttachment;

            // if we know it's deleted, return null
            if (deletedKeys.Contains(key))
                return null;

            // if we've moved it, return null
		    if (changedKeys.ContainsKey(key))
		        return null;

            // search the underlying provider, cloning if present, returning null if not present
			IAttachment innerAttachment = _inner.GetItem(key);
            // Caches the wrapper, so later calls with this key return the same object.
            return innerAttachment != null
				? AddItem(key, new MemoryAttachmentDecorator(innerAttachment))
				: null;
        }

        public IAttachment GetOrCreateItem(Variant key, out bool created)
        {
            // We have to explicitly search before checking if we have it, since we could return a memory attachment when the attachment we are looking for DNE.
			var existingItem = GetItem(key);
			if (existingItem == null)
			{
				created = true;
				return AddItem(key, new MemoryAttachmentDecorator(key));
			}
			created = false;
			return existingItem;
        }

        public bool ChangeKey(Variant oldKey, Variant newKey)
        {
            var memoryAttachment = (MemoryAttachmentDecorator)GetItem(oldKey);
			// Fails without changes if oldKey is unknown or newKey is taken locally or in the
			// inner provider. A successful GetItem has already created _items.
			if (memoryAttachment == null || GetItem(newKey) != null) return false;
            _items[newKey] = memoryAttachment;
            _items.Remove(oldKey);
            memoryAttachment.Id = newKey;
            if (memoryAttachment.Inner != null)
            {
                // Keyed by the inner item's original id, so reads and enumeration treat that id as
                // gone. A second rename overwrites the value.
                changedKeys[memoryAttachment.Inner.Id] = newKey;
            }
            return true;
        }

        public bool Delete(Variant key)
        {
			// a renamed attachment still exists in the inner provider under its original key
			MemoryAttachmentDecorator localAttachment;
			if (_items != null && _items.TryGetValue(key, out localAttachment) && localAttachment != null
				&& localAttachment.Inner != null && localAttachment.Inner.Id != key)
				deletedKeys.Add(localAttachment.Inner.Id);
			// try to remove it locally
			bool removedResult = RemoveItem(key);
            // Marked deleted only when the inner provider still has the key under its own name.
            // Otherwise only the local removal counts.
            if (!deletedKeys.Contains(key) && !changedKeys.ContainsKey(key) && _inner.GetItem(key) != null)
            {
				// if it was in the inner provider, mark it as deleted and return true
                deletedKeys.Add(key);
                return true;
            }
			// otherwise, return the result of the attempt
			return removedResult;
        }

		/// <summary>
		/// Adds a key/value pair to the internal dictionary. Instantiates the dictionary if necessary.
		/// </summary>
		/// <param name="key">The key of the item to add.</param>
		/// <param name="newItem">The item to add.</param>
		/// <returns>The added item.</returns>
		private IAttachment AddItem(Variant key, MemoryAttachmentDecorator newItem)
		{
            if (_items == null)
                _items = new Dictionary<Variant, MemoryAttachmentDecorator>();
            // Dictionary.Add throws ArgumentException on a duplicate key, so callers check for the
            // key first.
            _items.Add(key, newItem);
            return newItem;
		}

		/// <summary>
		/// Removes an item from the internal dictionary.
		/// </summary>
		/// <param name="key">The key of the item to remove.</param>
		/// <returns>True if the item was removed, false otherwise.</returns>
		private bool RemoveItem(Variant key)
		{
			if (_items == null) return false;
			return _items.Remove(key);
		}


		/// <summary>
		/// Nodes that have not yet been touched by the client system will only exist within the context of the underlying provider until
		/// they are changed in some way. This is what we use to convert the items of the underlying provider into a materialized local cache.
		/// </summary>
		private void DecorateAllNonLocalItems()
		{
			// start with the items in the underlying provider that have not been marked as deleted or changed locally
			var innerItems = _inner.Items;
			if (deletedKeys!=null)
				innerItems = innerItems.Where(i=>!deletedKeys.Contains(i.Id));
			if (changedKeys!=null)
				innerItems = innerItems.Where(i=>!changedKeys.ContainsKey(i.Id));

			if (_items != null)
			{
				// Materialized once, because the query is used by both Join and Except.
				innerItems = innerItems.ToList();
				// Any inner item already wrapped by a cached decorator is excluded, so AddItem
				// never meets a duplicate key.
				var remappedItems = _items.Values
					// find (locally changed) items that have references to inner items
					.Where(i => i.Inner != null)
					// join those with the inner query so that we can replace them in a moment
					.Join(
						innerItems,
						i => i.Inner.Id,
						r => r.Id,
						(i, r) => r).ToList();
				// remove references from the inner query result that have locally-changed decorators in the local cache
				innerItems = innerItems.Except(remappedItems);
			}
			// create local objects for all items that remain in the query results
			innerItems.ForEach(r => AddItem(r.Id, new MemoryAttachmentDecorator(r)));
		}

        #region NotImplemented
        public string StoragePath
        {
            get { throw new NotImplementedException();}
        }
        #endregion
    }
}
