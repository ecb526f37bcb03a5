/*
 * Writes the packed binary format that VariantReader reads back: integers 7-bit encoded, nullable
 * strings, and variants. Each variant accepts this PackedWriterVisitor with the BinaryWriter as
 * context. WriteDbgStart and WriteDbgEnd write nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.Values.Services;

namespace Sollavo.Core.Values
{
	public class VariantWriter : PackedWriterVisitor, IVariantWriter
	{
		private readonly BinaryWriter _binaryWriter;

		private VariantWriter(BinaryWriter binaryWriter)
		{
			_binaryWriter = binaryWriter;
		}


		public BinaryWriter Writer => _binaryWriter;

		/// <summary>
		/// A negative int is cast to a large uint here, and VariantReader.ReadInt casts it back, so
		/// the round trip keeps its value.
		/// </summary>
		public void Write(int value) => _binaryWriter.Write7BitEncodedUInt((uint)value);

		public void Write(string value) => _binaryWriter.WriteStringOrNull(value);

		public void WriteDbgStart(string recordName)
		{
		}

		public void WriteDbgEnd()
		{
		}

		public void WriteVariant(Variant value) => Write(_binaryWriter, value);

		public void WriteAll(IEnumerable<Variant> values) => values.ForEach(WriteVariant);

		public static IVariantWriter Create(Stream stream) => new VariantWriter(new NoCloseBinaryWriter(stream));

		public static IVariantWriter Create(BinaryWriter binaryWriter) => new VariantWriter(binaryWriter);

		private void Write(BinaryWriter writer, Variant value)
		{
			value.Accept(writer, this);
		}
	}
}
