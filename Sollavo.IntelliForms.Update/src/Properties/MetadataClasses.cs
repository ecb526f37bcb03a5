using Sollavo.Metadata;
using Sollavo.IntelliForms.Update;

// The Update plugin's preference keys, so that stored values read back under them.
[assembly: MetadataKeyProviderClass(typeof(UpdateMetadataKeys))]
[assembly: MetadataKeyProviderClass(typeof(UsedFormsProvider))]
