using Sollavo.Metadata;
using Sollavo.IntelliForms.TaxManager;

// The Tax Manager's preference keys, so that stored values read back under them.
[assembly: MetadataKeyProviderClass(typeof(TaxManagerMetadataKeys))]
