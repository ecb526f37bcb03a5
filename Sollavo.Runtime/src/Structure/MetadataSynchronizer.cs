using System;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure
{
    /// <summary>
    /// Keeps a stored item's own metadata in step with the metadata its store keeps about it, and
    /// stamps the save time and count before each save.
    /// </summary>
    public static class MetadataSynchronizer
    {
        /// <summary>
        /// Sets SavedLast to now and adds one to SavedCount.
        /// </summary>
        public static void PrepareForSave(this IMetadataItemProvider item)
        {
            bool created;
            var count = item.MetadataValues.GetItem(StorageMetadata.SavedCount);
            int saved = count == null || count.Value.IsUnset ? 0 : count.Value.AsInt32;
            item.MetadataValues.GetOrCreateItem(StorageMetadata.SavedCount, out created).Value = Variant.Create(saved + 1);
            item.MetadataValues.GetOrCreateItem(StorageMetadata.SavedLast, out created).Value = Variant.Create(DateTime.Now);
        }

        public static void PrepareForSave(this IMetadata metadata)
        {
            int saved = metadata.HasValue(StorageMetadata.SavedCount) ? metadata.GetValue(StorageMetadata.SavedCount).AsInt32 : 0;
            metadata.SetValue(StorageMetadata.SavedCount, Variant.Create(saved + 1));
            metadata.SetValue(StorageMetadata.SavedLast, Variant.Create(DateTime.Now));
        }

        /// <summary>
        /// Copies into the item every value of the store's metadata that the item lacks or holds
        /// differently; true when the item changed and so needs saving.
        /// </summary>
        public static bool Synchronize(IMetadata storedMetadata, IMetadataItemProvider item)
        {
            bool changed = false;
            foreach (var value in storedMetadata)
            {
                var own = item.MetadataValues.GetItem(value.Key);
                if (own != null && own.Value.Equals(value.Value))
                {
                    continue;
                }
                bool created;
                item.MetadataValues.GetOrCreateItem(value.Key, out created).Value = value.Value;
                changed = true;
            }
            return changed;
        }
    }
}
