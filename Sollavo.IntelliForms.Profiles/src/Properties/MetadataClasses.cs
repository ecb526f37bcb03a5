using Sollavo.Metadata;
using Sollavo.IntelliForms.Profiles;
using Sollavo.IntelliForms.Profiles.UI;

// The profiles' sort and tab preference keys, so that stored values read back under them, and the
// profiles' mark, lock and subscription keys, so that the manager view's [Profile_IsMarked] binding
// finds its key by name.
[assembly: MetadataKeyProviderClass(typeof(ProfilesManagerMetadataKeys))]
[assembly: MetadataKeyProviderClass(typeof(TabItemViewModel))]
