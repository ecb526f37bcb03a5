/*
 * Saves metadata entries and loads them into an IMetadata, with Load returning a bool.
 */
using Sollavo.Core.Metadata;
using System.Collections.Generic;

namespace Sollavo.Core.Preferences
{
    public interface IPreferencesStorage
    {
        void Save(IEnumerable<IMetadataValue> metadata);
        bool Load(IMetadata metadata);
    }
}
