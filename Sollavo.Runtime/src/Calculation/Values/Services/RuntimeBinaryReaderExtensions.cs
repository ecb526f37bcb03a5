/*
 * Reads packed runtime values from a BinaryReader, in the layout that RuntimePackedWriterVisitor
 * writes. Each value starts with a tag byte. Named PackedValueType tags select a fixed payload,
 * while other tag values carry an embedded error code, short string length or small integer in
 * their low bits. Lists, enhanced values, app-defined values, data arrays and calculated arrays
 * call back into the public UnpackRuntimeValue for each nested value, and arrays are built through
 * the IArrayCreator. Reference tags yield null internally, and the public overload hands that case
 * to an optional callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.Core;
using Sollavo.Core.Extensions;
using Sollavo.Core.IO;
using Sollavo.Core.Values;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    public static class RuntimeBinaryReaderExtensions
    {
        /// <summary>
        /// The callback receives the reader positioned just after the tag byte, so it must consume
        /// that value's payload itself. Nested reads call this overload without a callback, so a
        /// reference tag inside a list or array throws ArgumentOutOfRangeException.
        /// </summary>
        public static Variant UnpackRuntimeValue(this BinaryReader reader, IArrayCreator arrayCreator,
            Func<BinaryReader, PackedValueType, Variant> handleSpecialValues = null)
        {
            PackedValueType valueType;
            var value = reader.UnpackRuntimeValue(arrayCreator, out valueType);
            if (value == null)
            {
                if (handleSpecialValues == null)
                    throw new ArgumentOutOfRangeException();
                return handleSpecialValues(reader, valueType);
            }
            return value;
        }

        private static Variant UnpackRuntimeValue(this BinaryReader reader, IArrayCreator arrayCreator,
            out PackedValueType valueType)
        {
            // The byte is cast straight to the enum, so tags that match no named case fall through
            // the switch to the bit tests below it.
            var tag = reader.ReadByte();
            valueType = (PackedValueType) tag;
            switch (valueType)
            {
                case PackedValueType.ZeroDouble:
                {
                    return Variant.ZeroDouble;
                }

                case PackedValueType.ZeroInt32:
                {
                    return Variant.ZeroInt32;
                }

                case PackedValueType.Double:
                {
                    // The double is stored as its raw 64-bit pattern, so every bit, including NaN
                    // payloads and negative zero, comes back unchanged.
                    return Variant.Create(BitConverter.Int64BitsToDouble(reader.ReadInt64()));
                }

                case PackedValueType.Empty:
                {
                    return Variant.Empty;
                }

                case PackedValueType.Unset:
                {
                    return Variant.Unset;
                }

                case PackedValueType.FailedMatch:
                {
                    return Variant.FailedMatch;
                }

                case PackedValueType.False:
                {
                    return Variant.False;
                }

                case PackedValueType.True:
                {
                    return Variant.True;
                }

                case PackedValueType.Value7BitPositive:
                {
                    return Variant.Create((int) reader.Read7BitEncodedUInt());
                }

                case PackedValueType.Value7BitNegative:
                {
                    // Negative integers are stored as their magnitude, so a stored 5 becomes -5.
                    return Variant.Create(-(int) reader.Read7BitEncodedUInt());
                }

                case PackedValueType.PackedGuid:
                {
                    return Variant.Create(reader.ReadPackedGuid());
                }

                case PackedValueType.Decimal:
                {
                    return Variant.Create(reader.ReadDecimal());
                }

                case PackedValueType.StringExplicitLength:
                {
                    var length = (int) reader.Read7BitEncodedUInt();
                    return Variant.Create(reader.ReadStringFromBuffer(length));
                }

                case PackedValueType.ByteArray:
                {
                    var length = (int) reader.Read7BitEncodedUInt();
                    var val = reader.ReadBytes(length);
                    return Variant.Create(val);
                }

                case PackedValueType.DateTime:
                {
                    // DateTime.FromBinary restores the Kind along with the ticks.
                    return Variant.Create(DateTime.FromBinary(reader.ReadInt64()));
                }

                case PackedValueType.ValueList:
                {
                    return Variant.Create(ExtractRuntimeValueList(reader, arrayCreator));
                }

                case PackedValueType.ExternalValue:
                {
                    return Variant.Create(ExtractAppDefinedValue(reader, arrayCreator));
                }

                case PackedValueType.CalculatedValue:
                {
                    return Variant.Create(ExtractEnhancedValue(reader, arrayCreator));
                }

                case PackedValueType.Runtime_DataArray:
                {
                    return ReadDataArray(reader, arrayCreator);
                }

                case PackedValueType.Runtime_CalculatedArray:
                {
                    return ReadCalculatedArray(reader, arrayCreator);
                }

                case PackedValueType.Runtime_IndirectReference:
                case PackedValueType.Runtime_UnionReference:
                {
                    // Should never encounter a Reference since this should only ever be used outside a Formset
                    return null;
                }

                case PackedValueType.StickyEmpty:
                {
                    return Variant.StickyEmpty;
                }
            }

            // Incorporate the lower 4 bits as an embedded CalcValueError
            if ((tag & 240) == 224)
                return RuntimeValueProxy.Proxy.CreateValue((CalcValueError) (tag & 15));

            // Named enum cases are matched first, so only unnamed tags reach these tests. Tags 224
            // to 239 (high nibble 1110) carry an error code of 0 to 15. Tags with top bits 00 hold
            // a string length of 0 to 63, so tag 5 reads a five-unit string. Tags with top bits 01
            // hold the integer itself, so tag 70 (0b01000110) yields 6.
            if ((tag & 192) == 0)
            {
                // Now incorporate the lower 6 bits as an embedded length for a string
                var stringLength = (byte) (tag & 63);
                return Variant.Create(reader.ReadStringFromBuffer(stringLength));
            }
            if ((tag & 192) == 64)
            {
                // Lower 6 bits are an embedded int32
                return Variant.Create((tag & 63));
            }

            // Any remaining tag is one the format does not define.
            throw new ArgumentOutOfRangeException();
        }
        
        /// <summary>
        /// The layout is a row count (read as width), a column count (read as height), a flag word
        /// (bit 0 for calculated values, bit 1 for overrides) and one nullable name per column.
        /// After that comes an optional overridden flag and value for every cell, then an optional
        /// run-length override section. This matches what WriteCalculatedArray emits.
        /// </summary>
        private static Variant ReadCalculatedArray(BinaryReader reader, IArrayCreator arrayCreator)
        {
            var width = reader.Read7BitEncodedUInt();
            var height = reader.Read7BitEncodedUInt();
            var includes = reader.Read7BitEncodedUInt();
            var includeCalcs = (includes & 0b00000001) != 0;
            var includeOverrides = (includes & 0b00000010) != 0;
            var array = arrayCreator.CreateCellDataArray((int) width, (int) height);
            for (var i = 0; i < height; i++)
            {
                var n = reader.ReadNullableString();
                // Column names are set with 1-based indices.
                array.SetColumnName(i + 1, n);
            }

            if (includeCalcs)
            {
                // Cells are visited in Range.Cells order, which has to match the order in which
                // the writer enumerated Items, or values land in the wrong cells.
                foreach (var itemIndex in array.Range.Cells)
                {
                    var overridden = reader.ReadBoolean();
                    var value = UnpackRuntimeValue(reader, arrayCreator);
                    // Unset values leave the cell as the creator made it. A set value on a cell
                    // that is not overridden first has its calculated state cleared before the
                    // value is assigned.
                    if (value.IsSet)
                    {
                        var val = array.GetItem(itemIndex);
                        if (!overridden)
                            val.ClearCalculated();
                        val.Value = value;
                    }
                }
            }

            if (includeOverrides)
            {
                // Overrides are stored as alternating run lengths. The first run counts cells that
                // are not overridden, which are skipped. The next run counts overridden cells, and
                // each of those cells' values follows in the stream. For example, cells plain,
                // plain, overridden, plain arrive as 2, 1, value, 1.
                var nextCountIsOfTrues = true;
                var countLeftOfTrues = (int)reader.Read7BitEncodedUInt();
                var countLeftOfFalses = 0;

                // A first count of zero means the very first cell is overridden, so reading begins
                // in the overridden run.
                if (countLeftOfTrues == 0)
                    nextCountIsOfTrues = false;

                foreach (var itemIndex in array.Range.Cells)
                {
                    // need to call this once every time we swap between trues and falses
                    if (nextCountIsOfTrues && countLeftOfTrues == 0)
                        countLeftOfTrues = (int)reader.Read7BitEncodedUInt();
                    // The next count is read lazily, at the first cell of a new run, which is
                    // exactly where the writer placed it in the stream.
                    if (!nextCountIsOfTrues && countLeftOfFalses == 0)
                        countLeftOfFalses = (int)reader.Read7BitEncodedUInt();

                    if (nextCountIsOfTrues)
                    {
                        countLeftOfTrues--;
                        if (countLeftOfTrues == 0)
                            nextCountIsOfTrues = false;
                    }
                    else
                    {
                        // Only overridden cells consume a value from the stream.
                        var value = UnpackRuntimeValue(reader, arrayCreator);
                        array.GetItem(itemIndex).Value = value;

                        countLeftOfFalses--;
                        if (countLeftOfFalses == 0)
                            nextCountIsOfTrues = true;
                    }
                }
            }

            return RuntimeValueProxy.Proxy.CreateValue(array);
        }
        
        /// <summary>
        /// The layout is a row count, a column count, one nullable name per column, every cell
        /// value in Range.Cells order and then, for DataArrayBase arrays, one Guid per row.
        /// </summary>
        private static Variant ReadDataArray(BinaryReader reader, IArrayCreator arrayCreator)
        {
            var width = reader.Read7BitEncodedUInt();
            var height = reader.Read7BitEncodedUInt();

#pragma warning disable CS0618 // Type or member is obsolete. Not really, but Reconnectria gives this warning incorrectly
            var array = arrayCreator.CreateDataArray((int) width, (int) height);
#pragma warning restore CS0618

            for (var i = 0; i < height; i++)
            {
                var n = reader.ReadNullableString();
                array.SetColumnName(i + 1, n);
            }

            foreach (var itemIndex in array.Range.Cells)
            {
                var value = UnpackRuntimeValue(reader, arrayCreator);
                array.GetItem(itemIndex).Value = value;
            }

#pragma warning disable CS0618 // Type or member is obsolete for Forms Version 3 Backward-compatibility
            var dataArrayBase = array as DataArrayBase;
#pragma warning restore CS0618
            // Row ids are applied with 1-based row indices, and SealRowIds is called only after
            // every row has its id.
            if (dataArrayBase != null)
            {
                for (var i = 1; i <= width; i++)
                {
                    var rowId = reader.ReadGuid();
                    dataArrayBase.SetRowId(i, rowId);
                }
                dataArrayBase.SealRowIds();
            }

            return RuntimeValueProxy.Proxy.CreateValue(array);
        }
        
        /// <summary>
        /// An enhanced value is two nested values in order: the original entry value, then the
        /// current value.
        /// </summary>
        private static EnhancedValue ExtractEnhancedValue(BinaryReader reader, IArrayCreator arrayCreator)
        {
            var originalEntryValue = UnpackRuntimeValue(reader, arrayCreator);
            var value = UnpackRuntimeValue(reader, arrayCreator);
            return EnhancedValue.Create(originalEntryValue, value);
        }

        /// <summary>
        /// An app-defined value is a 7-bit type code followed by one nested value.
        /// </summary>
        private static AppDefinedValue ExtractAppDefinedValue(BinaryReader reader, IArrayCreator arrayCreator)
        {
            var valueType = (int) reader.Read7BitEncodedUInt();
            var value = UnpackRuntimeValue(reader, arrayCreator);
            return AppDefinedValue.Create(valueType, value);
        }

        /// <summary>
        /// The list is filled before it is returned instead of being yielded lazily, so the reader
        /// is already past the whole list when the Variant is created.
        /// </summary>
        private static IEnumerable<Variant> ExtractRuntimeValueList(BinaryReader reader, IArrayCreator arrayCreator)
        {
            var length = (int) reader.Read7BitEncodedUInt();
            var list = new List<Variant>();
            for (var i = 0; i < length; i++)
            {
                var value = UnpackRuntimeValue(reader, arrayCreator);
                list.Add(value);
            }

            return list;
        }
    }
}
