namespace Sollavo.Core.Collections
{
	/// <summary>
	/// 32-bit FNV hashing: a hash starts at EmptyFNVBasis and takes in each byte by XOR and then
	/// a multiply by FNVPrime32 (FNV-1a), the same steps as the CombineHashCode methods of the
	/// layout ids.
	/// </summary>
	public static class Hashing
	{
		public const uint EmptyFNVBasis = 2166136261;

		public const uint FNVPrime32 = 16777619;

		private static uint AddByte(uint hash, uint value)
		{
			return unchecked((hash ^ (value & 0xff)) * FNVPrime32);
		}

		/// <summary>
		/// The FNV-1a hash of a string, two bytes per character (low byte first); null hashes as
		/// the empty string.
		/// </summary>
		public static uint BeginHashWithString(string value)
		{
			var hash = EmptyFNVBasis;
			if (value == null)
				return hash;

			foreach (var c in value)
			{
				hash = AddByte(hash, c);
				hash = AddByte(hash, (uint)c >> 8);
			}
			return hash;
		}

		/// <summary>
		/// Continues a hash with the low three bytes of value, lowest first.
		/// </summary>
		public static uint CombineHashWithLow24Bits(uint hash, int value)
		{
			var bits = unchecked((uint)value);
			hash = AddByte(hash, bits);
			hash = AddByte(hash, bits >> 8);
			hash = AddByte(hash, bits >> 16);
			return hash;
		}

		/// <summary>
		/// The FNV-1 hash of the bytes: multiply, then XOR, for each byte.
		/// </summary>
		public static uint Fnv1Hash(byte[] data)
		{
			var hash = EmptyFNVBasis;
			if (data == null)
				return hash;

			foreach (var b in data)
				hash = unchecked(hash * FNVPrime32) ^ b;
			return hash;
		}
	}
}
