/*
 * Reads values in Delphi's binary layout from a stream. Strings carry a single length byte and are
 * decoded as Windows-1252, booleans take one byte, and dates are doubles counting days from
 * 1899-12-30. Fixed-size string buffers read a length byte plus the whole field, can be
 * unscrambled first, and keep only the prefixed count of bytes. DelphiBinaryWriter produces the
 * same layouts.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Core.IO.Delphi
{
    /// <summary>
    /// .NET replication of  a delphi protocol reader based on the .NET BinaryReader class.
    /// Delphi strings are read as ANSI. 
    /// </summary>
    public class DelphiBinaryReader : BinaryReader
    {
        /// <summary>
        /// One decoder is shared by every read, and each conversion passes flush true, so no
        /// partial state carries into the next call.
        /// </summary>
        private readonly Decoder _decoder = CodePagesEncodingProvider.Instance.GetEncoding(1252).GetDecoder();

        public DelphiBinaryReader(Stream input) : base(input) { }

        private string ConvertToString(byte[] data)
        {
            int count = data.Length;
            int bytesUsed;
            int charsUsed;
            bool isCompleted;

            var chars = new char[count];
            // The ANSI code page maps each byte to at most one char, so count chars always
            // suffice.
            _decoder.Convert(data, 0, count, chars, 0, count, true, out bytesUsed, out charsUsed, out isCompleted);

            return new string(chars, 0, charsUsed);            
        }

        private string ReadStringBuffer(int length, bool scrambled, byte offset)
        {
            // A zero-length field consumes no bytes from the stream, not even the length byte.
            if (length == 0)
            {
                return string.Empty;
            }

            // The field is a length byte followed by length bytes, so for length 10 this reads 11
            // bytes; [3,'a','b','c', then 7 padding bytes] yields "abc".
            var data = ReadBytes(length + 1);
            
            if (scrambled == true)
            {
                var cipher = new Sollavo.Core.Security.Cipher();
                // Unscrambling happens before the prefix is taken, so the length byte is scrambled
                // along with the text.
                data = cipher.Unscramble(data, offset);
            }

            var dataLength = data[0];

            // A prefix larger than the field means the bytes do not fit the expected layout, and
            // reading on would run past the buffer.
            if (dataLength > length)
            {
                throw new DelphiInteropException(Properties.Resources.ReadStringBufferSizeMismatch, dataLength, length);
            }

            var stringBytes = new byte[dataLength];
            Array.Copy(data, 1, stringBytes, 0, dataLength);

            return ConvertToString(stringBytes);

        }

        public override bool ReadBoolean()
        {
            // Any nonzero byte reads as true, so both the writer's 0xFF and a 1 give true.
            return Convert.ToBoolean(ReadByte());
        }

        public override string ReadString()
        {
            var length = ReadByte();
            var data = ReadBytes(length);
            return ConvertToString(data);
        }

        public string ReadStringBuffer(int length)
        {
            return ReadStringBuffer(length, false, 0);
        }

        public string ReadStringBuffer(int length, byte offset)
        {
            return ReadStringBuffer(length, false, offset);
        }

        
        public string ReadStringBufferScrambled(int length, byte offset)
        {
            return ReadStringBuffer(length, true, offset);
        }

        public string ReadShortString()
        {
            return ReadStringBuffer(255);
        }

        /// <summary>
        /// Read a DateTime that is stored as a Delphi TDateTime (days since 1899-12-30).
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.DateTime.#ctor(System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.DateTimeKind)")]
        public DateTime ReadDateTime()
        {
            var date = new DateTime(1899, 12, 30, 0, 0, 0, 0, DateTimeKind.Unspecified);
            var value = ReadDouble();
            date = date.AddDays(value); 
            return date;
        }

    }
}
