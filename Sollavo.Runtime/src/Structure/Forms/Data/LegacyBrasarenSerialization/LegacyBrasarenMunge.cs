/*
 * Turns a string into a hex text token and back. Munge prefixes the input with its length as 8 hex
 * digits, encodes it with code page 1252, pads it to whole 16-byte Twofish blocks, encrypts it
 * with a fixed text key, and writes each cipher byte as two hex digits. Demunge reverses those
 * steps and uses the length prefix to cut the result. Every call on an instance shares the key set
 * in the constructor.
 */
using G2ControlCenterServices.Utility.TwoFishComplete;

using System;
using System.IO;
using System.Text;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
	public class LegacyBrasarenMunge
	{
		private readonly LegacyMxTwoFish _tf = new LegacyMxTwoFish();
		private readonly Encoding _encoding = Encoding.GetEncoding(1252);

		public LegacyBrasarenMunge()
		{
			_tf.SetTextKey("YOUR_TWOFISH_TEXT_KEY");
		}

		/// <summary>
		/// Example: "abc" becomes "00000003abc" (11 bytes), which is padded to 16 bytes and
		/// encrypted. The output is 32 uppercase hex characters.
		/// </summary>
		public string Munge(string input)
		{
			var munged = input.Length.ToString("X8") + input;

			var encryptedStream = new MemoryStream();
			Encrypt(new MemoryStream(_encoding.GetBytes(munged)), encryptedStream);
			encryptedStream.Position = 0;

			var stream = _encoding.GetString(encryptedStream.GetBytes());

			return Expand(stream);
		}

		/// <summary>
		/// Rounds the length up to a multiple of 16 and fills the tail with 0x20 (space). For
		/// example, 11 becomes 16, 16 stays 16, and 17 becomes 32. Empty input gives an empty
		/// buffer.
		/// </summary>
		private void Encrypt(Stream srcStream, Stream dstStream)
		{
			var length = (srcStream.Length + 16 - 1) / 16 * 16;
			var srcBuf = new byte[length];

			var i = srcStream.Length;

			srcStream.Read(srcBuf, 0, (int)srcStream.Length);
			for (; i < length; i++)
				srcBuf[i] = 32;
			
			var dstBuf = new byte[srcBuf.Length];

			_tf.Encrypt(ref dstBuf, dstBuf.Length, srcBuf, srcBuf.Length);
			dstStream.Write(dstBuf, 0, dstBuf.Length);
		}

		/// <summary>
		/// Converts the hex back to bytes, decrypts them, and strips trailing spaces. It then reads
		/// the first 8 characters as a hex length and returns that many characters after them.
		/// </summary>
		public string Demunge(string input)
		{
			using (var decryptedStream = new MemoryStream())
			{
				var expanded = Contract(input);
				using(var stream = new MemoryStream(_encoding.GetBytes(expanded)))
					Decrypt(stream, decryptedStream);

				decryptedStream.Position = 0;
				var decryptedString = _encoding.GetString(decryptedStream.ToArray());
				int length = Int32.Parse(decryptedString.Substring(0, 8), System.Globalization.NumberStyles.HexNumber);
				return decryptedString.Substring(8, length);
			}
		}

		/// <summary>
		/// Input whose length is not a multiple of 16 is rejected. Trailing 0x20 bytes, including
		/// the padding added by Encrypt, are removed from the output.
		/// </summary>
		private void Decrypt(Stream srcStream, Stream dstStream)
		{
			var srcBuf = new byte[srcStream.Length];
			Int32 srcLength = srcStream.Read(srcBuf, 0, (int)srcStream.Length);

			int decSize = (srcLength + 16 - 1) / 16 * 16;
			if (srcLength != decSize)
				throw new Exception("Error reading encrypted stream.");
			
			var dstBuf = new byte[decSize];
			_tf.Decrypt(ref dstBuf, decSize, srcBuf, srcLength);
			Int32 length = srcLength;
			for (; length > 0 && dstBuf[length - 1] == 32; length--) ;
			dstStream.Write(dstBuf, 0, length);
		}

		/// <summary>
		/// Reads two hex digits per byte. With an odd length, the final character is ignored.
		/// </summary>
		private string Contract(string str)
		{
			var data = new byte[str.Length / 2];
			for (int i = 0; i < str.Length / 2; i++)
			{
				var chunk = str.Substring(i * 2, 2);
				data[i] = Convert.ToByte(chunk, 16);
			}

			return _encoding.GetString(data);
		}

		/// <summary>
		/// BitConverter writes each byte as two uppercase hex digits separated by dashes, and the
		/// dashes are removed here.
		/// </summary>
		private string Expand(string arr)
		{
			return BitConverter.ToString(_encoding.GetBytes(arr)).Replace("-", "");
		}
	}
}
