using System;
using System.IO;
using System.Text;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Core.IO
{
	/// <summary>
	/// Compact writes used by the packed value format and the record files. The Write... methods
	/// that return an int return the number of bytes they wrote, so callers can add up sizes.
	/// <see cref="BinaryReaderExtensions" /> reads each of them back.
	/// </summary>
	public static class BinaryWriterExtensions
	{
		internal static readonly Encoding StringEncoding = new UTF8Encoding(false, true);

		/// <summary>
		/// Strings up to this many bytes keep their length in the tag byte itself.
		/// </summary>
		internal const int MaxEmbeddedStringLength = 63;

		/// <summary>
		/// Ints from 0 up to this keep their value in the tag byte itself.
		/// </summary>
		internal const int MaxEmbeddedInt = 63;

		/// <summary>
		/// Seven bits per byte, low bits first; the high bit of a byte says another follows.
		/// </summary>
		public static int Write7BitEncodedUInt(this BinaryWriter writer, uint value)
		{
			var count = 1;
			while (value >= 0x80)
			{
				writer.Write((byte)(value | 0x80));
				value >>= 7;
				count++;
			}
			writer.Write((byte)value);
			return count;
		}

		/// <summary>
		/// The byte length plus one comes first, so a null string (written as 0) reads back as
		/// null and an empty one as empty.
		/// </summary>
		public static int WriteStringOrNull(this BinaryWriter writer, string value)
		{
			if (value == null)
				return writer.Write7BitEncodedUInt(0);

			var bytes = StringEncoding.GetBytes(value);
			var count = writer.Write7BitEncodedUInt((uint)bytes.Length + 1);
			writer.Write(bytes);
			return count + bytes.Length;
		}

		public static void Write(this BinaryWriter writer, Guid value)
		{
			writer.Write(value.ToByteArray());
		}

		public static void Write(this BinaryWriter writer, MatrixPos value)
		{
			writer.Write7BitEncodedInt(value.Row);
			writer.Write7BitEncodedInt(value.Column);
		}

		public static void Write(this BinaryWriter writer, MatrixRange value)
		{
			writer.Write(value.Cell1);
			writer.Write(value.Cell2);
		}

		/// <summary>
		/// A dimension is written at full precision, 7-bit encoded.
		/// </summary>
		public static void Write(this BinaryWriter writer, Dimension value)
		{
			writer.Write7BitEncodedInt(value.FullPrecision);
		}

		public static int WritePackedValueType(this BinaryWriter writer, PackedValueType valueType)
		{
			writer.Write((byte)valueType);
			return 1;
		}

		/// <summary>
		/// Only the type codes that hold no value have a tag of their own.
		/// </summary>
		public static int WritePackedVariantTypeCode(this BinaryWriter writer, VariantTypeCode typeCode)
		{
			switch (typeCode)
			{
				case VariantTypeCode.Unset:
					return writer.WritePackedValueType(PackedValueType.Unset);
				case VariantTypeCode.Empty:
					return writer.WritePackedValueType(PackedValueType.Empty);
				case VariantTypeCode.StickyEmpty:
					return writer.WritePackedValueType(PackedValueType.StickyEmpty);
				case VariantTypeCode.FailedMatch:
					return writer.WritePackedValueType(PackedValueType.FailedMatch);
				default:
					throw new ArgumentOutOfRangeException(nameof(typeCode), typeCode, "The type code has no packed form.");
			}
		}

		public static int WritePackedValue(this BinaryWriter writer, double value)
		{
			if (value == 0.0)
				return writer.WritePackedValueType(PackedValueType.DoubleZero);

			writer.WritePackedValueType(PackedValueType.Double);
			writer.Write(BitConverter.DoubleToInt64Bits(value));
			return 1 + sizeof(long);
		}

		/// <summary>
		/// Small non-negative ints go in the tag; others as a sign tag and the 7-bit magnitude.
		/// </summary>
		public static int WritePackedValue(this BinaryWriter writer, int value)
		{
			if (value >= 0 && value <= MaxEmbeddedInt)
				return writer.WritePackedValueType((PackedValueType)((byte)PackedValueType.IntegerZero | value));

			if (value > 0)
				return writer.WritePackedValueType(PackedValueType.PositiveInt) + writer.Write7BitEncodedUInt((uint)value);

			return writer.WritePackedValueType(PackedValueType.NegativeInt) + writer.Write7BitEncodedUInt(unchecked((uint)-value));
		}

		/// <summary>
		/// Short strings keep their byte length in the tag; longer ones use the String tag and a
		/// 7-bit length. A null string is written as empty.
		/// </summary>
		public static int WritePackedValue(this BinaryWriter writer, string value)
		{
			var bytes = StringEncoding.GetBytes(value ?? string.Empty);
			int count;
			if (bytes.Length <= MaxEmbeddedStringLength)
				count = writer.WritePackedValueType((PackedValueType)(byte)bytes.Length);
			else
				count = writer.WritePackedValueType(PackedValueType.String) + writer.Write7BitEncodedUInt((uint)bytes.Length);

			writer.Write(bytes);
			return count + bytes.Length;
		}

		public static int WritePackedValue(this BinaryWriter writer, bool value)
		{
			return writer.WritePackedValueType(value ? PackedValueType.BoolTrue : PackedValueType.BoolFalse);
		}

		public static int WritePackedValue(this BinaryWriter writer, Guid value)
		{
			writer.WritePackedValueType(PackedValueType.Guid);
			writer.Write(value);
			return 1 + 16;
		}

		public static int WritePackedValue(this BinaryWriter writer, DateTime value)
		{
			writer.WritePackedValueType(PackedValueType.DateTime);
			writer.Write(value.ToBinary());
			return 1 + sizeof(long);
		}

		/// <summary>
		/// A null array is written as an empty one.
		/// </summary>
		public static int WritePackedValue(this BinaryWriter writer, byte[] value)
		{
			value = value ?? new byte[0];
			var count = writer.WritePackedValueType(PackedValueType.ByteArray) + writer.Write7BitEncodedUInt((uint)value.Length);
			writer.Write(value);
			return count + value.Length;
		}

		public static int WritePackedValue(this BinaryWriter writer, decimal value)
		{
			writer.WritePackedValueType(PackedValueType.Decimal);
			writer.Write(value);
			return 1 + sizeof(decimal);
		}
	}
}
