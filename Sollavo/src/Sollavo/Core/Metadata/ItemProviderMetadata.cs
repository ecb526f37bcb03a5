/*
 * Adapts an IItemProvider keyed by MetadataKey to the MetadataBase contract. All storage, lookup
 * and deletion go to that provider. The parameterless constructor builds a dictionary-backed
 * provider whose factory makes a MetadataValue for a new key.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public class ItemProviderMetadata :
        MetadataBase
    {
        private readonly IItemProvider<MetadataKey, IMetadataValue> _inner;

        public ItemProviderMetadata(IItemProvider<MetadataKey, IMetadataValue> inner)
        {
            _inner = inner;
        }

        public ItemProviderMetadata()
        {
            // The factory runs when an item is requested with create enabled, which is how
            // SetValue gets a fresh entry.
            _inner = new DictionaryItemProvider<MetadataKey,IMetadataValue> (k => new MetadataValue(k));
        }

        /// <summary>
        /// Exposes the backing provider so serialization code can read or fill it directly,
        /// bypassing change events.
        /// </summary>
        public IItemProvider<MetadataKey, IMetadataValue> InnerItemProvider
        {

            get
            {
                return _inner;
            }
        }

        public override IEnumerator<IMetadataValue> GetEnumerator()
        {
            return _inner.Items.GetEnumerator();
        }

        protected override IMetadataValue GetMetadataValue(MetadataKey key, bool createIfNotFound)
        {
            return _inner.GetItem(key, createIfNotFound);
        }

        protected override IMetadataValue CreateMetadataValue(MetadataKey key)
        {
            return _inner.GetItem(key, true);
        }

        public override bool HasValue(MetadataKey key)
        {
            return _inner.HasItem(key);
        }

        /// <summary>
        /// The ids are copied with ToList before deleting, because deleting while enumerating Items
        /// would change the collection being walked. This calls the provider directly, so no Delete
        /// events are raised.
        /// </summary>
        public override void Clear()
        {
            foreach (var v in _inner.Items.Select(i => i.Id).ToList())
            {
                _inner.Delete(v);
            }
        }

        protected override void DoDeleteValue(MetadataKey key)
        {
            _inner.Delete(key);
        }
    }
}
