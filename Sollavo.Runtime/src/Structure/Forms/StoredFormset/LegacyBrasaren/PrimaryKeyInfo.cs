/*
 * Holds a metadata key together with two flags: whether it is stored as a string and whether it is
 * stored as a hash.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	public class PrimaryKeyInfo
	{
		public MetadataKey PrimaryKey;
		public bool IsString;
		public bool IsHash;

		public PrimaryKeyInfo(MetadataKey key, bool isString, bool isHash)
		{
			PrimaryKey = key;
			IsString = isString;
			IsHash = isHash;
		}
	}
}
