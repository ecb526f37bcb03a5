using Sollavo.IntelliForms.ProfileImports;
using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Sollavo.Metadata;

// The classes whose keys MetadataImportHelper.GetProfileImportInfo looks up.
[assembly: MetadataImportClass(typeof(LegacyIfIndividualProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(LegacyIfBusinessProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(LegacyIfPreparerProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(DorlaliaIndBusProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(DorlaliaPreparerProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(SuperFormsIndividualMetadata))]
[assembly: MetadataImportClass(typeof(SuperFormsBusinessMetadata))]
[assembly: MetadataImportClass(typeof(SuperFormsPreparerMetadata))]

// The classes whose keys MetadataKeyRegistry registers by name (SuperFormsConverter finds the
// converted fields' keys by name, and the import dialog binds to the rows' keys by name).
[assembly: MetadataKeyProviderClass(typeof(ProfileImportsMetadataKeys))]
[assembly: MetadataKeyProviderClass(typeof(LegacyIfIndividualProfileImportMetadata))]
[assembly: MetadataKeyProviderClass(typeof(LegacyIfBusinessProfileImportMetadata))]
[assembly: MetadataKeyProviderClass(typeof(LegacyIfPreparerProfileImportMetadata))]
[assembly: MetadataKeyProviderClass(typeof(DorlaliaIndBusProfileImportMetadata))]
[assembly: MetadataKeyProviderClass(typeof(DorlaliaPreparerProfileImportMetadata))]
[assembly: MetadataKeyProviderClass(typeof(SuperFormsIndividualMetadata))]
[assembly: MetadataKeyProviderClass(typeof(SuperFormsBusinessMetadata))]
[assembly: MetadataKeyProviderClass(typeof(SuperFormsPreparerMetadata))]
