/*
 * Decodes the compact forms that BinaryWriterExtensions writes: 7-bit numbers, length-prefixed
 * strings, Guids, matrix positions and ranges, dimensions and packed values. ReadPackedValue reads
 * one tag byte and, for a tag that is one of its switch cases, reads that type's payload. For any
 * other tag, the top two bits choose between a short string and a small int held in the tag's
 * lower six bits. Lists, enhanced and app-defined values recurse through ReadPackedVariant, which
 * builds Variants with a VariantCreatorVisitor. Data that ends early throws EndOfStreamException,
 * and malformed data throws InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// Reads what <see cref="BinaryWriterExtensions" /> writes.
	/// </summary>
	public static class BinaryReaderExtensions
	{
		/// <summary>
		/// Low seven bits come first, and a byte with its high bit clear ends the number; for
		/// example, bytes 0xAC 0x02 give 0x2C | (2 &lt;&lt; 7) = 300.
		/// </summary>
		public static uint Read7BitEncodedUInt(this BinaryReader reader)
		{
			uint result = 0;
			for (var shift = 0; shift < 35; shift += 7)
			{
				var b = reader.ReadByte();
				result |= (uint)(b & 0x7F) << shift;
				if ((b & 0x80) == 0)
					return result;
			}
			// Shifts 0 to 28 allow five bytes at most, so a sixth byte whose high bit is still set
			// ends up here.
			throw new InvalidDataException("A 7-bit encoded number runs over five bytes.");
		}

		public static string ReadNullableString(this BinaryReader reader)
		{
			// A stored 0 means null and 1 means an empty string, as WriteStringOrNull writes them.
			var lengthPlusOne = reader.Read7BitEncodedUInt();
			if (lengthPlusOne == 0)
				return null;
			return reader.ReadStringFromBuffer((int)(lengthPlusOne - 1));
		}

		/// <summary>
		/// Reads exactly byteCount bytes of UTF-8 text; data that ends sooner throws.
		/// </summary>
		public static string ReadStringFromBuffer(this BinaryReader reader, int byteCount)
		{
			// Returns without touching the reader.
			if (byteCount == 0)
				return string.Empty;

			// ReadBytes returns fewer bytes at the end of the stream instead of throwing, so the
			// length is checked here; the encoding also throws on invalid UTF-8.
			var bytes = reader.ReadBytes(byteCount);
			if (bytes.Length != byteCount)
				throw new EndOfStreamException(string.Format("A string of {0} bytes ends after {1} bytes.", byteCount, bytes.Length));
			return BinaryWriterExtensions.StringEncoding.GetString(bytes);
		}

		public static Guid ReadGuid(this BinaryReader reader)
		{
			var bytes = reader.ReadBytes(16);
			if (bytes.Length != 16)
				throw new EndOfStreamException("A Guid needs 16 bytes.");
			return new Guid(bytes);
		}

		/// <summary>
		/// The Guid that follows a packed Guid tag.
		/// </summary>
		public static Guid ReadPackedGuid(this BinaryReader reader)
		{
			return reader.ReadGuid();
		}

		public static MatrixPos ReadMatrixPos(this BinaryReader reader)
		{
			// Row then column, each a 7-bit int, in the order Write(MatrixPos) uses.
			var row = reader.Read7BitEncodedInt();
			var column = reader.Read7BitEncodedInt();
			return new MatrixPos(row, column);
		}

		public static MatrixRange ReadMatrixRange(this BinaryReader reader)
		{
			var cell1 = reader.ReadMatrixPos();
			var cell2 = reader.ReadMatrixPos();
			return new MatrixRange(cell1, cell2);
		}

		public static Dimension ReadDimension(this BinaryReader reader)
		{
			return Dimension.FromFullPrecision(reader.Read7BitEncodedInt());
		}

		public static Variant ReadPackedVariant(this BinaryReader reader)
		{
			return reader.ReadPackedValue(UnusedType.UnusedValue, new VariantCreatorVisitor());
		}

		/// <summary>
		/// Reads one packed value and hands it to the visitor. The parts of lists, enhanced and
		/// app-defined values are read as variants first.
		/// </summary>
		public static TResult ReadPackedValue<TContext, TResult>(this BinaryReader reader, TContext context, IVariantVisitor<TContext, TResult> visitor)
		{
			var tag = reader.ReadByte();
			switch ((PackedValueType)tag)
			{
				case PackedValueType.Unset:
					return visitor.VisitSpecial(context, VariantTypeCode.Unset);
				case PackedValueType.Empty:
					return visitor.VisitSpecial(context, VariantTypeCode.Empty);
				case PackedValueType.StickyEmpty:
					return visitor.VisitSpecial(context, VariantTypeCode.StickyEmpty);
				case PackedValueType.FailedMatch:
					return visitor.VisitSpecial(context, VariantTypeCode.FailedMatch);
				case PackedValueType.DoubleZero:
					return visitor.Visit(context, 0.0);
				case PackedValueType.Double:
					// The raw 64 bits round-trip every double; a written -0.0 equals 0.0, so it
					// was stored as DoubleZero and reads back as +0.0.
					return visitor.Visit(context, BitConverter.Int64BitsToDouble(reader.ReadInt64()));
				case PackedValueType.PositiveInt:
					// The writer uses this tag only for values above 63.
					return visitor.Visit(context, (int)reader.Read7BitEncodedUInt());
				case PackedValueType.NegativeInt:
					// The magnitude is stored; int.MinValue is written as 2147483648, casts back
					// to int.MinValue and stays there when negated unchecked.
					return visitor.Visit(context, unchecked(-(int)reader.Read7BitEncodedUInt()));
				case PackedValueType.BoolFalse:
					return visitor.Visit(context, false);
				case PackedValueType.BoolTrue:
					return visitor.Visit(context, true);
				case PackedValueType.Guid:
					return visitor.Visit(context, reader.ReadPackedGuid());
				case PackedValueType.Decimal:
					return visitor.Visit(context, reader.ReadDecimal());
				case PackedValueType.String:
					// The String tag is followed by a 7-bit byte length, then the bytes.
					return visitor.Visit(context, reader.ReadStringFromBuffer((int)reader.Read7BitEncodedUInt()));
				case PackedValueType.ByteArray:
				{
					var length = (int)reader.Read7BitEncodedUInt();
					var bytes = reader.ReadBytes(length);
					if (bytes.Length != length)
						throw new EndOfStreamException("A byte array ends early.");
					return visitor.Visit(context, bytes);
				}
				case PackedValueType.DateTime:
					// FromBinary restores the Kind that ToBinary kept.
					return visitor.Visit(context, DateTime.FromBinary(reader.ReadInt64()));
				case PackedValueType.ValueList:
				{
					// A count, then each item as a full packed value, so items may nest.
					var count = (int)reader.Read7BitEncodedUInt();
					var items = new List<Variant>(count);
					for (var i = 0; i < count; i++)
						items.Add(reader.ReadPackedVariant());
					return visitor.Visit(context, items);
				}
				case PackedValueType.EnhancedValue:
				{
					var value = reader.ReadPackedVariant();
					var extraData = reader.ReadPackedVariant();
					return visitor.Visit(context, EnhancedValue.Create(value, extraData));
				}
				case PackedValueType.AppDefinedValue:
				{
					// The app type number comes before the wrapped value.
					var appTypeNum = (int)reader.Read7BitEncodedUInt();
					var value = reader.ReadPackedVariant();
					return visitor.Visit(context, AppDefinedValue.Create(appTypeNum, value));
				}
			}

			// The length of a short string sits in the tag's lower six bits.
			if ((tag & 0xC0) == 0)
				return visitor.Visit(context, reader.ReadStringFromBuffer(tag & 0x3F));

			// Small non-negative ints sit in the tag's lower six bits.
			if ((tag & 0xC0) == 0x40)
				return visitor.Visit(context, tag & 0x3F);

			// For example, tag 0x05 reads a 5-byte string and tag 0x45 gives the int 5; a tag with
			// its top bit set and no case of its own ends here.
			throw new InvalidDataException(string.Format("Packed value tag 0x{0:X2} is not a core value.", tag));
		}
	}
}
