/*
 * Serializes a Variant into a compact binary form by acting as its visitor. Variant.Accept
 * dispatches to the overload for the held type, which writes through BinaryWriter extension
 * methods and returns the number of bytes written. Scalar types go straight to a WritePacked call.
 * Lists, enhanced values and app-defined values write a one-byte type marker, then recurse through
 * Accept with this same visitor and add up the sizes of everything nested. The writer is the only
 * shared state, so bytes appear in the output in call order.
 */
using System.IO;
using Sollavo.Core.IO;

namespace Sollavo.Core.Values
{
    public class PackedWriterVisitor : IVariantVisitor<BinaryWriter, int>
    {
        /// <summary>
        /// Special codes such as empty or unset carry no payload, so only the packed type code is
        /// written.
        /// </summary>
        int IVariantVisitor<BinaryWriter, int>.VisitSpecial(BinaryWriter writer, VariantTypeCode typeCode)
        {
            return writer.WritePackedVariantTypeCode(typeCode);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, double value)
        {
            return writer.WritePackedValue(value);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, int value)
        {
            return writer.WritePackedValue(value);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, string value)
        {
            return writer.WritePackedValue(value);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, bool value)
        {
            return writer.WritePackedValue(value);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, System.Guid value)
        {
            return writer.WritePackedValue(value);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, System.DateTime value)
        {
            return writer.WritePackedValue(value);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, System.Collections.Generic.IEnumerable<Variant> valueList)
        {
            int count;
            // The count is taken before iterating because it is written ahead of the items; the
            // counted sequence, not valueList, is what gets enumerated below.
            var counted = valueList.ToCountedEnumerable(out count);

            // The added '1' is for the type marker written here
            writer.WritePackedValueType(PackedValueType.ValueList);
            var totalSize =
                writer.Write7BitEncodedUInt((uint) count) +
                1;

            // Each item is written recursively, so nested lists add their own marker and count.
            // For example, a list of two values taking 3 and 5 bytes totals 1 + 1 + 3 + 5 = 10,
            // since a count of 2 encodes in one byte.
            foreach (var item in counted)
                totalSize += item.Accept(writer, this);

            return totalSize;
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, EnhancedValue value)
        {
            // The marker comes first, then the wrapped value, then its extra data; the returned
            // sum adds 1 for the marker.
            writer.WritePackedValueType(PackedValueType.EnhancedValue);
            return
                value.Value.Accept(writer, this) +
                value.ExtraData.Accept(writer, this) +
                1;
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, AppDefinedValue value)
        {
            // The app type number is written as a 7-bit encoded integer between the marker and the
            // wrapped value.
            writer.WritePackedValueType(PackedValueType.AppDefinedValue);
            return
                writer.Write7BitEncodedUInt((uint) value.AppTypeNum) +
                value.Value.Accept(writer, this) +
                1;
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, byte[] value)
        {
            return writer.WritePackedValue(value);
        }

        int IVariantVisitor<BinaryWriter, int>.Visit(BinaryWriter writer, decimal value)
        {
            return writer.WritePackedValue(value);
        }
    }
}
