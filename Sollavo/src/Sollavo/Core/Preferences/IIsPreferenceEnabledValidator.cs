/*
 * Decides whether a preference is enabled from its info and its metadata key.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Core.Preferences
{
    public interface IIsPreferenceEnabledValidator
    {
        bool IsEnabled(IPreferenceInfo info, MetadataKey key);
    }
}
