/*
 * Declares metadata keys about availability, and extension methods that read a key's copy
 * permission from the metadata attached to that key. A missing or non-boolean setting counts as
 * allowed.
 */
using System.Collections.Generic;
using Sollavo.Core.Collections;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
	public static class AvailabilityMetadata
	{
		public static readonly MetadataKey ChickenSwitchName = new MetadataKey { Name = "ChickenSwitchName", IntrinsicType = typeof(string) };

		public static readonly MetadataKey IsCopyAllowed = new MetadataKey
		{
			Name = "Copy.IsCopyAllowed",
			IntrinsicType = typeof(bool),
		};

		public static bool GetIsCopyAllowed(this MetadataKey metadataKey)
		{
			var isCopyAllowed = metadataKey.Metadata.GetValueOrDefault(Metadata.AvailabilityMetadata.IsCopyAllowed, Variant.True);
			var maybeBool = isCopyAllowed.TryAsBool;
			// The stored value must both be a bool and convert through TryAsBool; otherwise the
			// result is true, so a non-bool value never blocks copying.
			return (maybeBool.IsSuccess && isCopyAllowed.IsBool) ? maybeBool.Value : true;
		}

		public static bool GetIsCopyAllowed(this IMetadataValue metadataValue)
		{
			return metadataValue.Key.GetIsCopyAllowed();
		}


	}
}
