/*
 * Pairs an id with raw bytes as binary data, marked for data access without versioning and without
 * preferring the cache.
 */
using Sollavo.Core.Data.Accessor;

namespace Sollavo.Runtime.Structure.Forms.Masters.Customizations {

[DataAccess(null, UseVersioning = false, PreferCache = false)]
public class CustomizeMasterBinaryData : GenericBinaryData {
	public CustomizeMasterBinaryData(string id, byte[] bytes)
		: base(id, bytes) {
	}
}
}
