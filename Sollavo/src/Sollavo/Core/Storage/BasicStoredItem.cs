/*
 * A serializable stored item identified by a Guid that carries metadata values. The parameterless
 * constructor assigns a new random Guid, and the Variant overload converts its argument through
 * AsGuid. The metadata provider is created on first access.
 */
using System;
using System.Runtime.Serialization;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    [DataContract]
    public class BasicStoredItem : IIdentifiable<Guid>, IMetadataItemProvider
    {
        private IItemProvider<MetadataKey, IMetadataValue> _metadata;

        public BasicStoredItem() : this(Guid.NewGuid())
        {
        }

        public BasicStoredItem(Variant id) : this(id.AsGuid)
        {
        }

        public BasicStoredItem(Guid id)
        {
            Id = id;
        }

        [DataMember]
        public Guid Id { get; private set; }
        /// <summary>
        /// Created on first read and then reused, so an item whose metadata is never read allocates
        /// no provider.
        /// </summary>
        public IItemProvider<MetadataKey, IMetadataValue> MetadataValues => _metadata ?? (_metadata = new LazyItemProvider<MetadataKey, IMetadataValue, MetadataItemProviderTraits>());
    }
}
