/*
 * Builds a PreferenceItem from metadata, a key and preference info.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Preferences
{
    public interface IPreferenceItemCustomizer
    {
        PreferenceItem Customize(IMetadata metadata, MetadataKey key, IPreferenceInfo preferenceInfo);
    }
}
