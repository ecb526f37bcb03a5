/*
 * Item-provider traits for metadata entries. New items start as Unset, deletion needs no cleanup,
 * and a key can be renamed only if the entry supports key changes.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    public class MetadataItemProviderTraits :
        IItemProviderTraits<MetadataKey, IMetadataValue>
    {
        public void OnDeleteItem(IMetadataValue item)
        {
        }

        public void ChangeItemKey(IMetadataValue item, MetadataKey newKey)
        {
            // Entries that do not implement ISupportsKeyChange cannot be renamed, and the call
            // throws NotSupportedException instead.
            var changeableKey = item as ISupportsKeyChange<MetadataKey>;
            if (null != changeableKey)
            {
                changeableKey.ChangeKey(newKey);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public IMetadataValue CreateItem(MetadataKey key)
        {
            // Unset is set explicitly, so a newly created entry never holds a default-constructed
            // value.
            return new MetadataValue(key) { Value = Variant.Unset };
        }
    }
}
