using Sollavo.Metadata;
using Sollavo.IntelliForms.BlankForms;

// The Blank Forms preference keys, so that stored values read back under them.
[assembly: MetadataKeyProviderClass(typeof(BlankFormsMetadataKeys))]
