/*
 * Creates a PreferenceItem for a key, and may return null instead.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;

namespace Sollavo.Core.Preferences
{
    public interface IPreferenceItemFactory
    {
        PreferenceItem? Create(IMetadata metadata, MetadataKey key, IPreferenceInfo info);
    }
}
