/*
 * Persists preferences: Save writes a read-only metadata view, and Load returns metadata key/value
 * pairs.
 */
using System.Collections.Generic;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IPreferencesStorage
    {
        void Save(IMetadataReadonly metadata);
        IEnumerable<KeyValuePair<MetadataKey, object>> Load();
    }
}
