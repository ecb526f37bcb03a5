/*
 * Converts drawn rectangle values on one uniform id axis to and from Variant and binary forms,
 * formats them as text, and hashes them. Every form stores the four Dimension values by their
 * FullPrecision integers, but in two orders: Variant and text use top, left, width, height, while
 * RectDimension.Create and the binary form take left, top, width, height.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Sollavo.Core.Collections;
    using Sollavo.Core.IO;
    using Sollavo.Core.Layout;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Ось для drawn rectangles.
    /// </summary>
    public class UniformIdAxisRectDimension : UniformIdAxis
    {
        // Конструктор.
        public UniformIdAxisRectDimension(int id, string axisName, string keyName)
            : base(id, axisName, keyName)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override Variant ToVariant(object value)
        {
            RectDimension rect = (RectDimension)value;
            // Parts are Top, Left, Width, Height at indexes 0 to 3; FromVariant depends on this
            // order.
            return Variant.Create<Variant[]>(new[] {
                Variant.Create(rect.Top.FullPrecision),
                Variant.Create(rect.Left.FullPrecision),
                Variant.Create(rect.Width.FullPrecision),
                Variant.Create(rect.Height.FullPrecision) });
        }

        public override object FromString(string svalue)
        {
            // Никак. Парсить кавычки жаба не дает.
            throw new System.NotImplementedException();
        }

        public override object FromVariant(Variant value)
        {
            var parts = value.ActualValue<IEnumerable<Variant>>().ToList();

            // Index 1 goes first and index 0 second, so Create gets left before top, the same
            // order WriteValue writes and ReadValue passes on; for parts [10, 20, 30, 40] it gets
            // left 20, top 10.
            return RectDimension.Create(
                Dimension.FromFullPrecision(parts[1].AsInt32),
                Dimension.FromFullPrecision(parts[0].AsInt32),
                Dimension.FromFullPrecision(parts[2].AsInt32),
                Dimension.FromFullPrecision(parts[3].AsInt32));
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
            var rect = (RectDimension)value;
            dest.Append('[');
            dest.Append(rect.Top);
            dest.Append(',');
            dest.Append(rect.Left);
            dest.Append(',');
            dest.Append(rect.Width);
            dest.Append(',');
            dest.Append(rect.Height);
            dest.Append(']');
        }

        public override int GetValueHashCode(object value)
        {
            var rect = (RectDimension)value;
            // The axis id is folded into the FNV basis before the rectangle combines its own hash,
            // so equal rectangles on axes with different ids start from different seeds.
            uint seedHash = (uint)((Hashing.EmptyFNVBasis ^ AxisId) * Hashing.FNVPrime32);
            uint hash = rect.CombineHashCode(seedHash);
            return (int)hash;
        }

        public override void WriteValue(BinaryWriter writer, object value)
        {
            var rect = (RectDimension)value;
            writer.Write7BitEncodedUInt((uint)rect.Left.FullPrecision);
            writer.Write7BitEncodedUInt((uint)rect.Top.FullPrecision);
            writer.Write7BitEncodedUInt((uint)rect.Width.FullPrecision);
            writer.Write7BitEncodedUInt((uint)rect.Height.FullPrecision);
        }

        public override object ReadValue(BinaryReader reader)
        {
            // The four reads run left to right as arguments, matching WriteValue's left, top,
            // width, height; values were written as uint and are cast back to int, so negatives
            // survive.
            return RectDimension.Create(
                Dimension.FromFullPrecision((int)reader.Read7BitEncodedUInt()),
                Dimension.FromFullPrecision((int)reader.Read7BitEncodedUInt()),
                Dimension.FromFullPrecision((int)reader.Read7BitEncodedUInt()),
                Dimension.FromFullPrecision((int)reader.Read7BitEncodedUInt()));
        }
    }
}
