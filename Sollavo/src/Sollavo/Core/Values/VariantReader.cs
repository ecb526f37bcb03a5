/*
 * Reads the packed binary format that mirrors VariantWriter: integers as 7-bit encoded values,
 * nullable strings, and variants decoded by ReadPackedValue through a VariantCreatorVisitor.
 * ReadAll yields variants lazily until the end-of-stream test reports the stream exhausted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;

namespace Sollavo.Core.Values
{
	public class VariantReader : IVariantReader
	{
		private readonly Func<bool> _atEndOfStream;
		private readonly VariantCreatorVisitor _creator = new VariantCreatorVisitor();
		private readonly BinaryReader _reader;

		private VariantReader(BinaryReader reader, Func<bool> atEndOfStream)
		{
			_reader = reader;
			_atEndOfStream = atEndOfStream;
		}

		public BinaryReader Reader => _reader;

		public int FormatVersion { get; set; }

		public int ReadInt() => (int)_reader.Read7BitEncodedUInt();

		public string ReadString() => _reader.ReadNullableString();

		public Variant ReadVariant() => _reader.ReadPackedValue(UnusedType.UnusedValue, _creator);

		public IEnumerable<Variant> ReadAll()
		{
			while (!_atEndOfStream())
				yield return ReadVariant();
		}

		public static IVariantReader Create(Stream stream)
		{
			// The end test compares Position with Length, so the stream must be seekable.
			return new VariantReader(new NoCloseBinaryReader(stream), () => stream.Position >= stream.Length);
		}
	}
}
