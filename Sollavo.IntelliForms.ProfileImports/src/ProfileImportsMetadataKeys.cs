/*
 * Holds a single static string metadata key named ExportProfileSavePath.
 */
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports
{
	public static class ProfileImportsMetadataKeys
	{
		public static readonly MetadataKey<string> ExportProfileSavePathKey = new MetadataKey<string>("ExportProfileSavePath", null, true, null);
	}
}
