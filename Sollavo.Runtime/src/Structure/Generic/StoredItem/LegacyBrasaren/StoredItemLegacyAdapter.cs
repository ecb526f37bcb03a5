/*
 * Presents a legacy item descriptor as a read-only stored item whose Id is the descriptor's id.
 * Load builds a fresh T from that id and fills it from the descriptor's metadata, while Save and
 * Delete throw NotSupportedException.
 */
using System;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.LegacyBrasaren
{
    public class StoredItemLegacyAdapter<T> : IStoredItem<T>
        where T : Core.Metadata.IMetadataItemProvider, Core.IIdentifiable<Guid>
    {
        private readonly IStoredItemDescriptor _descriptor;
        private readonly LegacyDbContext _dbContext;
        private readonly IMetdataKeysToLegacyColumnNames _tableDescription;

        public StoredItemLegacyAdapter(IStoredItemDescriptor descriptor, LegacyDbContext dbContext, IMetdataKeysToLegacyColumnNames tableDescription)
        {
            _descriptor = descriptor;
            _dbContext = dbContext;
            _tableDescription = tableDescription;
        }

        public Variant Id => _descriptor.Id;

        public IStoredItemDescriptor GetDescriptor()
        {
            return _descriptor;
        }

        public T Load()
        {
            var descriptor = GetDescriptor();
            // Activator looks for a public constructor of T that takes one Guid; if T has none,
            // this throws MissingMethodException.
            var t = (T)Activator.CreateInstance(typeof(T), descriptor.Id.AsGuid);
            descriptor.Metadata.CopyTo(t.AsMetadata(), false);

            return t;

        }

        public void Save(T data)
        {
            throw new NotSupportedException();
        }

        public bool Delete()
        {
            throw new NotSupportedException();
        }
    }
}
