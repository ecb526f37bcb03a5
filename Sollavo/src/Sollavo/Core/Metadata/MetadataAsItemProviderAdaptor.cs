/*
 * Presents an IMetadata through the item-provider interface, so collection and serialization code
 * can work on it. Reads and writes go straight to the wrapped metadata, and writes raise its
 * change events.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Metadata
{
    public class MetadataAsItemProviderAdaptor : IItemProvider<MetadataKey, IMetadataValue>
    {
        private readonly IMetadata _inner;

        public MetadataAsItemProviderAdaptor(IMetadata inner)
        {
            _inner = inner;
        }

        public int Count
        {
            // Counts by enumerating the metadata on every call.
            get { return _inner.Count(); }
        }

        public IEnumerable<IMetadataValue> Items
        {
            get { return _inner; }
        }

        public IEnumerable<IMetadataValue> SortedItems
        {
            // OrderBy uses MetadataKey.CompareTo, so items come out ordered by key name.
            get { return _inner.OrderBy(i => i.Id); }
        }

        public IMetadataValue GetItem(MetadataKey key)
        {
            if (!_inner.HasValue(key))
            {
                return null;
            }
            return _inner.GetMetadataValue(key);
        }

        public IMetadataValue GetOrCreateItem(MetadataKey key, out bool created)
        {
            // A missing key gets a new entry holding Variant.Unset through SetValue, which also
            // raises a Modify event on the wrapped metadata.
            created = !_inner.HasValue(key);
            if (!created)
            {
                return _inner.GetMetadataValue(key);
            }
            return _inner.SetValue(key, Values.Variant.Unset);
        }

        public bool ChangeKey(MetadataKey oldKey, MetadataKey newKey)
        {
            throw new System.NotSupportedException();
        }

        public bool Delete(MetadataKey key)
        {
            // Presence is captured before deleting so the result reports whether something was
            // actually removed. DeleteValue is called even when the key is absent.
            var rv = _inner.HasValue(key);
            _inner.DeleteValue(key);
            return rv;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }
    }
}
