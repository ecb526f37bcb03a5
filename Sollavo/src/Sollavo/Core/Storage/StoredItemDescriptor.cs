using System;
using Sollavo.Core.Metadata;
using Sollavo.Core.Identity;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// A standard implementation of the IStoredItemDescriptor interface.
    /// </summary>
    public class StoredItemDescriptor : IStoredItemDescriptor
    {
        /// <summary>
        /// Identifier of the described item; it is kept apart from the metadata and never looked up
        /// through it.
        /// </summary>
        private readonly Variant _id;
        /// <summary>
        /// Metadata bag that answers every key lookup made through this descriptor.
        /// </summary>
        private readonly IMetadata _metadata;

        /// <summary>
        /// Constructs a new StoredItemDescriptor instance using the given identifier and metadata.
        /// </summary>
        /// <param name="id">The descriptor identifier.</param>
        /// <param name="metadata">The descriptor other metadata.</param>
        public StoredItemDescriptor(Variant id, IMetadata metadata)
        {
            // Both values are stored as given, with no null check, so a null metadata only fails
            // later on lookup.
            _id = id;
            // The metadata instance is shared, not copied, so later changes made by the caller
            // show through this descriptor.
            _metadata = metadata;
        }

        /// <summary>
        /// Constructs a new StoredItemDescriptor instance using the given identifier.
        /// </summary>
        /// <param name="id">The descriptor identifier.</param>
        public StoredItemDescriptor(Variant id) : this (id, new DictionaryMetadata())  {}


        /// <summary>
        /// Gets the metadata attached to the descriptor.
        /// </summary>
        public IMetadata Metadata
        {
            get { return _metadata; }
        }

        /// <summary>
        /// Gets the descriptor id.
        /// </summary>
        public Variant Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Retrieves a value matching the given key. If a match is found, the value is returned, otherwise a null variant is returned.
        /// </summary>
        /// <param name="key">The name of the property to retrieve.</param>
        /// <returns>A variant containing the property's value.</returns>
        public Variant GetValue(string key)
        {
            // Lookup is delegated entirely; a missing key yields whatever the metadata returns for
            // it.
            return _metadata.GetValue(key);
        }

        /// <summary>
        /// Tests the given key and value against the metadata. If the value supplied matches that of the metadata, then the return value is TRUE, otherwise FALSE.
        /// </summary>
        /// <param name="key">The key to match.</param>
        /// <param name="value">The value to match.</param>
        /// <returns>TRUE if the metadata value matches the supplied value; otherwise FALSE.</returns>
        public bool Equals(string key, Variant value)
        {
            // Matching is by ordering, not by Equals: a CompareTo result of 0 counts as a match,
            // so the Variant comparison rules decide what "equal" means here.
            return _metadata.GetValue(key).CompareTo(value) == 0;
        }
    }
}
