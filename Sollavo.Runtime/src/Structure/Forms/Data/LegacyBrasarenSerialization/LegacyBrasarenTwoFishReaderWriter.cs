/*
 * Encrypts and decrypts streams with Twofish, marking encrypted output with the plain-text tag
 * ENCDEF. Encrypt pads the data to 16-byte blocks with spaces, encrypts it, and writes the tag
 * followed by the ciphertext. Decrypt checks for the tag. If the tag is missing, the input is
 * copied through unchanged. Otherwise it decrypts the rest and removes trailing spaces. Both
 * methods share the key chosen in the constructor.
 */
using System;
using System.Text;
using System.IO;
using G2ControlCenterServices.Utility.TwoFishComplete;

namespace Sollavo.Runtime.Structure.Forms.Data.LegacyBrasarenSerialization
{
	public class LegacyBrasarenTwoFishReaderWriter
	{
        #region Constants
        
        /// <summary>
        /// Written unencrypted in front of the ciphertext. Decrypt uses it to tell encrypted input
        /// from plain input.
        /// </summary>
        public const String Tag = "ENCDEF";
        
        #endregion
        
        #region Constructors and Destructors
        
        public LegacyBrasarenTwoFishReaderWriter()
        {
            //	This is the default brasaren twofish key.
            _tf.UseKey(5);
        }
        
        #endregion
        
        #region Methods
        /// <summary>
        /// Reads the whole source from its current position. Padding rounds its length up to a
        /// multiple of 16 with 0x20 bytes, so 20 bytes become 32.
        /// </summary>
        public void Encrypt(Stream srcStream, Stream dstStream)
		{
			var length = (srcStream.Length + 16 - 1) / 16 * 16;
			var srcBuf = new byte[length];

			var i = srcStream.Length;

			srcStream.Read(srcBuf, 0, (Int32) srcStream.Length);
			for (; i < length; i++)
			{
				srcBuf[i] = 32;
			}

			var dstBuf = new byte[srcBuf.Length];

			_tf.Encrypt(ref dstBuf, dstBuf.Length, srcBuf, srcBuf.Length);
			// The tag is written before the encrypted blocks. Its bytes come from the code-page
			// 1252 encoding.
			var tagBytes = _encoding.GetBytes(Tag);
			dstStream.Write(tagBytes, 0, tagBytes.Length);
			dstStream.Write(dstBuf, 0, dstBuf.Length);
		}

		/// <summary>
		/// The first tag-length bytes decide the path. A short read or a mismatch means the input
		/// is treated as unencrypted.
		/// </summary>
		public void Decrypt(Stream srcStream, Stream dstStream)
		{
			var tag = _encoding.GetBytes(Tag);

			var buf = new Byte[tag.Length];
			Int32 c = srcStream.Read(buf, 0, tag.Length);

			if (!(tag.Length == c && _encoding.GetString(buf) == Tag))
			{
				//	Not encrypted. Just write the original to the stream.
				dstStream.Write(srcStream.GetBytes(), 0, (Int32)srcStream.Length);
				return;
			}

			// The buffer is sized to the full stream, but only the bytes after the tag are read
			// into it. srcLength counts those bytes.
			var srcBuf = new byte[srcStream.Length];
			Int32 srcLength = srcStream.Read(srcBuf, 0, (Int32)srcStream.Length);

			// The data after the tag must be a whole number of 16-byte blocks. For example, 32
			// passes, while 30 rounds up to 32, fails the comparison and throws.
			Int32 decSize = (srcLength + 16 - 1) / 16 * 16;
			if (srcLength != decSize)
				throw new Exception("Error reading encrypted stream.");

			var dstBuf = new byte[decSize];

			_tf.Decrypt(ref dstBuf, decSize, srcBuf, srcLength);
			// Trailing spaces are removed, including the padding from Encrypt, so data that itself
			// ends in spaces loses them.
			Int32 length = srcLength;
			for (; length > 0 && dstBuf[length - 1] == 32; length--) ;
			dstStream.Write(dstBuf, 0, length);
		}

        #endregion
        
        #region Other Properties
        
        private readonly Encoding _encoding = Encoding.GetEncoding(1252);
        private readonly LegacyMxTwoFish _tf = new LegacyMxTwoFish();
        
        #endregion
	}
}
