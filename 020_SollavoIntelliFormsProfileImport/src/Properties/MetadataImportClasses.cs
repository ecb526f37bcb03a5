using Sollavo.IntelliForms.ProfileImports.Attributes;
using Sollavo.IntelliForms.ProfileImports.Metadata;

// The classes whose keys MetadataImportHelper.GetProfileImportInfo looks up.
[assembly: MetadataImportClass(typeof(LegacyIfIndividualProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(LegacyIfBusinessProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(LegacyIfPreparerProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(DorlaliaIndBusProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(DorlaliaPreparerProfileImportMetadata))]
[assembly: MetadataImportClass(typeof(SuperFormsIndividualMetadata))]
[assembly: MetadataImportClass(typeof(SuperFormsBusinessMetadata))]
[assembly: MetadataImportClass(typeof(SuperFormsPreparerMetadata))]
