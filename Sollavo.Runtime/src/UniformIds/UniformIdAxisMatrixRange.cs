/*
 * Axis whose values are matrix ranges. Variants carry MatrixRange.ToString() text that FromString
 * parses back with MatrixRange.Parse. The binary form is four 7-bit encoded unsigned ints: the
 * first cell's row and column, then the row count and the column count.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System.IO;
    using System.Text;

    using Sollavo.Core.IO;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;

    public class UniformIdAxisMatrixRange : UniformIdAxis
    {
        public UniformIdAxisMatrixRange(int id, string axisName, string keyName) : base(id, axisName, keyName)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override object FromVariant(Variant value)
        {
            return this.FromString(value.AsString);
        }

        public override int GetValueHashCode(object value)
        {
            var mpos = (MatrixRange)value;
            // 255:255 - > 65535 + row 0 => 65535 + col 0 => 65535 + numrows 0 => 255 + numcols 0 => 255 
            return (int)((((((((((((((2166136261 ^ this.AxisId) * 16777619) ^ (mpos.Cell1.Row & 0xFF)) * 16777619) ^ (mpos.Cell1.Row >> 8)) * 16777619) ^ mpos.Cell1.Column) * 16777619) ^ mpos.NumRows & 0xFF) * 16777619) ^ mpos.NumRows >> 8) * 16777619) ^ mpos.NumCols) * 16777619);
        }

        public override object ReadValue(BinaryReader reader)
        {
            // Fields come back in the order WriteValue wrote them: row, column, row count, column
            // count.
            var row = (int)reader.Read7BitEncodedUInt();
            var col = (int)reader.Read7BitEncodedUInt();
            var mpos = MatrixPos.Create(row, col);
            var rows = (int)reader.Read7BitEncodedUInt();
            var cols = (int)reader.Read7BitEncodedUInt();
            return MatrixRange.Create(mpos, cols, rows);
        }

        public override Variant ToVariant(object value)
        {
            return Variant.Create(((MatrixRange)value).ToString());
        }

        public override object FromString(string svalue)
        {
            return MatrixRange.Parse(svalue);
        }

        public override void WriteValue(BinaryWriter writer, object value)
        {
            var mposrange = (MatrixRange)value;
            writer.Write7BitEncodedUInt((uint)mposrange.Cell1.Row);
            writer.Write7BitEncodedUInt((uint)mposrange.Cell1.Column);
            writer.Write7BitEncodedUInt((uint)mposrange.NumRows);
            writer.Write7BitEncodedUInt((uint)mposrange.NumCols);
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
            dest.Append(((MatrixRange)value).ToString(false, false, false, false));
        }
    }
}
