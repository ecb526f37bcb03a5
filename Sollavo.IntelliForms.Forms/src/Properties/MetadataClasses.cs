using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.Metadata;

// The classes whose keys MetadataKeyRegistry registers by name: a stored form's or profile's
// descriptor is read back (JsonMetadataSerializer) through the registered keys of these names.
[assembly: MetadataKeyProviderClass(typeof(FormDescriptor))]
[assembly: MetadataKeyProviderClass(typeof(ProfileDescriptor))]
