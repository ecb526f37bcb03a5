/*
 * Decides whether the preference under a metadata key is enabled.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Preferences
{
    public interface IPreferenceEnabler
    {
        bool IsEnabled(MetadataKey key);
    }
}
