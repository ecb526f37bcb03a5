using System;
using System.Linq;
using System.Reactive.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Identity;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Descriptor for an item or file stored by a <see cref="IStoredItemRepository{T}"/>
    /// </summary>
    public interface IStoredItemDescriptor : IDescriptor<Variant>, IHasMetadata
    {
        /// <summary>
        /// Gets the value of a given property from the metadata. Shortcut for GetMetadata() and GetPropName()
        /// </summary>
        /// <param name="key">Name of property</param>
        /// <returns>Value of that property in current metadata</returns>
        Variant GetValue(string key);

        /// <summary>
        /// Determines if a given property name and value match the value stored in the metadata.
        /// Shortcut for GetMetadata(), GetPropName(), and Equals on the value.
        /// </summary>
        /// <param name="key">Metadata property of interest</param>
        /// <param name="value">Expected value of property</param>
        /// <returns>True if proeprty's value matches supplied value, false otherwise</returns>
        bool Equals(string key, Variant value);
    }

    /// <summary>
    /// API for storing and retrieving items or files
    /// </summary>
    /// <typeparam name="T">Metadata storage type for each item.</typeparam>
    public interface IStoredItemRepository<T> : IContainerObservableChanges<Variant>, IDisposable
        where T : IMetadataItemProvider
    {
        /// <summary>
        /// Returns a queryable list of descriptors, allowing filtering by SQL-like syntax over the metadata
        /// </summary>
        IQueryable<IStoredItemDescriptor> Descriptors { get; }
        
        /// <summary>
        /// Provides a way of retrieving <see cref="IStoredItem{T}"/> instances
        /// </summary>
        IItemProvider<Variant, IStoredItem<T>> Items { get; }

        /// <summary>
        /// Updates the given descriptor in the storage system
        /// </summary>
        /// <param name="descriptor">Descriptor to update</param>
        void UpdateDescriptor(IStoredItemDescriptor descriptor);

        /// <summary>
        /// Returns the descriptor for a stored item with the given id, or null if not found
        /// </summary>
        /// <param name="id">Identity of <see cref="IStoredItem{T}"/> of interest</param>
        /// <returns>The descriptor, or null if not found</returns>
        IStoredItemDescriptor GetDescriptorById(Variant id);
    }

    /// <summary>
    /// API for interacting with a specific stored item. Allows loading of metadata, loading of data,
    /// and saving of metadata and data.
    /// </summary>
    /// <typeparam name="T">Type of metadata stored</typeparam>
    public interface IStoredItem<T> : IIdentifiable<Variant> where T : IMetadataItemProvider
    {
        /// <summary>
        /// Returns the descriptor holding this item's identity and metadata, the same kind the
        /// repository lists.
        /// </summary>
        IStoredItemDescriptor GetDescriptor();

        /// <summary>
        /// Load reads the stored metadata object, and Save writes one back under the same identity.
        /// </summary>
        T Load();
        void Save(T data);
        /// <summary>
        /// Returns whether the delete took effect, so a caller can tell a removed item from one
        /// that was not removed.
        /// </summary>
        bool Delete();
    }
}
