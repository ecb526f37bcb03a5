/*
 * Turns BinaryWriter's binary output into comma-terminated text. Most Write overloads format the
 * value with ToString or Base64 and add a trailing comma, and strings go through
 * CsvWriter.QuotedItem first. Variants and chars are written as strings, so they are quoted too.
 * All text ends in Write(char[]), which sends it to a TextWriter if one was given, otherwise to
 * the base stream with its encoding. The debug start and end markers write nothing.
 */
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Core.IO
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Serialization;

    public sealed class RegressionBinaryWriter : BinaryWriter, IVariantWriter, IRegressionBinaryWriter
    {
        readonly TextWriter _writer;

        public BinaryWriter AsBinaryWriter
        {
            get { return this; }
        }
        /// <summary>
        /// The base is built without a stream here, so output reaches the TextWriter only through
        /// Write(char[]).
        /// </summary>
        public RegressionBinaryWriter(TextWriter writer)
        {
            _writer = writer;
        }

        public RegressionBinaryWriter(Stream output)
            : base(output)
        {
        }

        public RegressionBinaryWriter(Stream output, Encoding encoding)
            : base(output, encoding)
        {
        }

        /// <summary>
        /// The single sink for every overload: a TextWriter given at construction takes priority
        /// over the base stream.
        /// </summary>
        public override void Write(char[] chars)
        {
            if (_writer == null) base.Write(chars);
            else _writer.Write(chars);
        }

        public void WriteUnquoted(string value)
        {
            // For example, Write(42) arrives here as "42" and is written as "42,".
            string str = value + ",";
            Write(str.ToCharArray());
        }

        public BinaryWriter Writer { get { return this; } }
        
        public void Write(Boolean value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(byte value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(sbyte value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(byte[] buffer)
        {
            // The bytes are encoded as Base64 text, e.g. {1, 2, 3} becomes "AQID,".
            WriteUnquoted(Convert.ToBase64String(buffer));
        }

        public override void Write(byte[] buffer, int index, int count)
        {
            WriteUnquoted(Convert.ToBase64String(buffer, index, count));
        }

        public override void Write(char ch)
        {
            Write(ch.ToString());
        }

        public override void Write(double value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(string value)
        {
            // A line break is written as is, with no quoting and no comma, so it ends a record
            // rather than adding a field.
            if (value.Equals(Environment.NewLine, StringComparison.OrdinalIgnoreCase))
            {
                Write(value.ToCharArray());
            }
            else
            {
                String str = CsvWriter.QuotedItem(value) + ",";
                Write(str.ToCharArray());
            }
        }

        public void WriteVariant(Variant value)
        {
            Write(value.ToString());
        }

        public void WriteAll(IEnumerable<Variant> values)
        {
            // Each variant goes through Write(string), so it is quoted and comma-terminated like
            // any string field.
            values.ForEach(this.WriteVariant);
        }

        public void WriteDbgStart(string recordName)
        {
        }

        public void WriteDbgEnd()
        {
        }

        public override void Write(float value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(ulong value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(long value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(uint value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(int value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(ushort value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(short value)
        {
            WriteUnquoted(value.ToString());
        }

        public override void Write(decimal value)
        {
            WriteUnquoted(value.ToString());
        }
    }
}
