/*
 * Defines the metadata keys that describe one row of an app manifest: year, server file name and
 * path, client path, version, type, checksum, flag, set and group. Every name carries the
 * "AppManifest." prefix, which is the prefix CsvAppManifestRepository passes to CsvMetadataReader.
 * Every key is a persisted string.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Manifests.App
{
	public sealed class AppManifestMetadata
	{
		/// <summary>
		/// BaseManifestServer.AppRecord and the GetRecord extension select a row by matching Year
		/// and Type together, using exact string equality.
		/// </summary>
		public const string YearName = "AppManifest.Year";
		/// <summary>
		/// GetFullManifestBytes builds the name of the versioned full forms manifest file from
		/// ServerFileName.
		/// </summary>
		public const string ServerFileNameName = "AppManifest.ServerFileName";
		/// <summary>
		/// A row needs a ServerPath to become a descriptor at all, and the descriptor's Guid id is
		/// derived from this value.
		/// </summary>
		public const string ServerPathName = "AppManifest.ServerPath";
		public const string ClientPathName = "AppManifest.ClientPath";
		/// <summary>
		/// Version is stored as a string, but BaseManifestServer reads it with AsInt32 and
		/// zero-pads it to five digits. It must therefore hold integer text.
		/// </summary>
		public const string VersionName = "AppManifest.Version";
		public const string TypeName = "AppManifest.Type";
		/// <summary>
		/// CheckSum holds a decimal unsigned integer as text. FormsManifestValidator skips the
		/// check when this value is missing, cannot be parsed, or is zero.
		/// </summary>
		public const string CheckSumName = "AppManifest.CheckSum";
		public const string FlagName = "AppManifest.Flag";
		public const string SetName = "AppManifest.Set";
		public const string GroupName = "AppManifest.Group";

		public static readonly MetadataKey Year = new MetadataKey { Name = YearName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey ServerFileName = new MetadataKey { Name = ServerFileNameName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey ServerPath = new MetadataKey { Name = ServerPathName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey ClientPath = new MetadataKey { Name = ClientPathName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey Version = new MetadataKey { Name = VersionName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey Type = new MetadataKey { Name = TypeName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey CheckSum = new MetadataKey { Name = CheckSumName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey Flag = new MetadataKey { Name = FlagName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey Set = new MetadataKey { Name = SetName, IntrinsicType = typeof(string), PersistValue = true };
		public static readonly MetadataKey Group = new MetadataKey { Name = GroupName, IntrinsicType = typeof(string), PersistValue = true };
	}
}
