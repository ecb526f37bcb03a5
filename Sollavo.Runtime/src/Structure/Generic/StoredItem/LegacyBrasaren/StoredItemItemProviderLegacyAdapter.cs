/*
 * Exposes a provider of legacy item descriptors as a provider of stored items. Each descriptor the
 * inner provider yields is wrapped in a StoredItemLegacyAdapter that shares this adapter's
 * database context and column mapping, and keys pass through unchanged in both directions.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.LegacyBrasaren
{
    public class StoredItemItemProviderLegacyAdapter<T> : ItemProviderAdapter<Variant, Variant, IStoredItemDescriptor, IStoredItem<T>>
        where T : Core.Metadata.IMetadataItemProvider, Core.IIdentifiable<Guid>
    {
        private readonly LegacyDbContext _dbContext;

        private readonly IMetdataKeysToLegacyColumnNames _tableDescription;

        public StoredItemItemProviderLegacyAdapter(LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription, Core.Collections.IItemProvider<Variant, IStoredItemDescriptor> inner) : base(inner)
        {
            _dbContext = dbContext;
            _tableDescription = tableDescription;
        }

        protected override IStoredItem<T> WrapItem(IStoredItemDescriptor innerItem)
        {
            return new StoredItemLegacyAdapter<T>(innerItem, _dbContext, _tableDescription);
        }


        /// <summary>
        /// Outer and inner keys are the same Variant ids, so WrapKey and UnWrapKey return their
        /// argument and lookups reach the inner provider unmodified.
        /// </summary>
        protected override Variant WrapKey(Variant innerKey)
        {
            return innerKey;
        }

        protected override Variant UnWrapKey(Variant outerKey)
        {
            return outerKey;
        }

    }
}
