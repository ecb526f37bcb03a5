using Sollavo.Metadata;
using Sollavo.IntelliForms.Printing;

// The print preference keys, so that stored values read back under them.
[assembly: MetadataKeyProviderClass(typeof(PrintMetadataKeys))]
