using System;

namespace Sollavo.Core.Security
{
	/// <summary>
	/// The light scrambling that the Delphi side applies to some string buffers. Each byte is
	/// combined with a running key that starts at the caller's offset and steps by one per byte,
	/// so Unscramble undoes Scramble for the same offset.
	/// </summary>
	public class Cipher
	{
		public byte[] Scramble(byte[] data, byte offset)
		{
			return Apply(data, offset);
		}

		public byte[] Unscramble(byte[] data, byte offset)
		{
			return Apply(data, offset);
		}

		private static byte[] Apply(byte[] data, byte offset)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			var result = new byte[data.Length];
			var key = offset;
			for (var i = 0; i < data.Length; i++)
			{
				result[i] = (byte)(data[i] ^ key);
				key = unchecked((byte)(key + 1));
			}
			return result;
		}
	}
}
