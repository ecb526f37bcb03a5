/*
 * Base for preference stores that write metadata values to a stream as a flat sequence of
 * alternating name and value variants, and read them back in pairs. Subclasses supply Save and
 * Load with their own streams and may override ShouldLoad to skip entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Preferences
{
    public abstract class StreamBasedPreferencesStorage : IPreferencesStorage
    {
        public abstract void Save(IEnumerable<IMetadataValue> metadata);
        public abstract bool Load(IMetadata metadata);

        protected void SaveExtracted(IEnumerable<IMetadataValue> metadata, Stream stream)
        {
            // Each metadata value becomes two variants, its id's name then its value, so N values
            // produce 2N items.
            var pairs = metadata.Select(mdv => EnumerableExtensions.Return(new Variant[] { Variant.Create(mdv.Id.Name), mdv.Value }))
                    .SelectMany(pair => pair);

            VariantWriter.Create(stream).WriteAll(pairs);
        }


        protected void LoadExtracted(IMetadata metadata, Stream stream)
        {
            // Items are regrouped two at a time into name/value pairs. Names that
            // MetadataKeyRegistry.Parse doesn't recognise are skipped.
            foreach (var pair in VariantReader.Create(stream).ReadAll().Buffer(2))
            {
                var name = pair.ElementAt(0);
                var value = pair.ElementAt(1);

                var key = MetadataKeyRegistry.Parse(name.AsString);
                if (key == null)
                    continue;

                if (!ShouldLoad(metadata, key, value))
                    continue;
                
                metadata.SetValue(key, value);
            }
        }

        /// <summary>
        /// The default accepts every recognised key.
        /// </summary>
        protected virtual bool ShouldLoad(IMetadata metadata, MetadataKey key, Variant value)
        {
            return true;
        }
    }
}
