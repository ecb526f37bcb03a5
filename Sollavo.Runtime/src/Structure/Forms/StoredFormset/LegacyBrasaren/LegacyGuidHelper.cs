/*
 * Converts between Guids and the legacy 20-character base64 form. Only bytes 1 to 15 are encoded,
 * so ToGuid always sets byte 0 to zero.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
	public static class LegacyGuidHelper
	{
		public static Guid ToGuid(string legacyGuid)
		{
			// Padding to 20 characters restores the leading characters removed by ToLegacyGuid; 20
			// base64 characters decode to 15 bytes.
			var raw = Convert.FromBase64String(legacyGuid.PadLeft(20, '0'));
			var guid = new byte[16];
			raw.CopyTo(guid, 1);
			guid[0] = 0;
			return new Guid(guid);
		}

		public static string ToLegacyGuid(this Guid guid)
		{
			return Convert.ToBase64String(guid.ToByteArray(), 1, 15).TrimStart(new[] {'0'});
		}

		public static string ToLegacyGuid(this FormsetId formsetId)
		{
			return ToLegacyGuid(formsetId.Id);
		}
	}
}
