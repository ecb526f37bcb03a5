/*
 * Writes strings, booleans and dates in the layout DelphiBinaryReader expects. A string is a
 * one-byte length followed by one byte per character, and a fixed-size buffer is padded with zero
 * bytes. Booleans are written as 0xFF or 0, and dates as a double of days since 1899-12-30.
 * Strings are encoded with ASCII.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Core.IO.Delphi
{
    /// <summary>
    /// .NET replication of  a delphi protocol writer based on the .NET BinaryWriter class.
    /// Delphi BinaryWriter writes out ANSI. 
    /// </summary>
    public class DelphiBinaryWriter : BinaryWriter
    {
        private Encoder _encoder = Encoding.ASCII.GetEncoder();

        public DelphiBinaryWriter(Stream input) : base(input) { }


        public override void Write(string value)
        {
            if (value is null) 
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Write out length - data is an ANSI string (assumption is it matches the Delphi default byte ordering)
            byte length = (byte)Math.Min(value.Length, byte.MaxValue);
            // Strings longer than 255 characters are cut to 255, the most a single length byte can
            // hold; the prefix is the character count.
            Write(length);
            
            var chars = value.ToCharArray();
            var bytes = new byte[length];
            
            //encode the bytes.
            _encoder.Convert(chars, 0, length, bytes, 0, length, true, out int bytesUsed, out int charsUsed, out bool isCompleted);

            if (length > 0)
            {
                Write(bytes);
            }
        }
        
        public void WriteStringBuffer(string value, int length)
        {
            value = value ?? string.Empty;
            // Write emits the length byte plus the characters, and the padding then brings the
            // field to length+1 bytes: "abc" with length 10 gives 1 + 3 + 7 = 11 bytes, which
            // ReadStringBuffer reads back.
            Write(value);
            var undersize = length - value.Length; 
            if (undersize > 0)
            {
                var emptySpace = new byte[undersize];
                Write(emptySpace);
            }
        }

        public void WriteShortString(string value)
        {
            WriteStringBuffer(value, 255);
        }
        
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.DateTime.#ctor(System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.DateTimeKind)")]        
        public override void Write(bool value)
        {
            byte data = value ? (byte)0xff : (byte)0x0;
            Write(data);
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.DateTime.#ctor(System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.Int32,System.DateTimeKind)")]        
        public void Write(DateTime value)
        {
            var date = new DateTime(1899, 12, 30, 0, 0, 0, 0, DateTimeKind.Unspecified);
            var timespan = value.Subtract(date);

            // The fractional part carries the time of day, so noon on 1899-12-31 is written as
            // 1.5.
            double adoTimestamp = timespan.TotalDays;
                        
            Write(adoTimestamp);
        
        }
    }
}
