/*
 * Axis whose values are matrix positions. Variants hold MatrixPos.ToString() text, which is parsed
 * back with MatrixPos.Parse, and the binary form is the row and then the column as 7-bit encoded
 * unsigned ints.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System.IO;
    using System.Text;

    using Sollavo.Core.IO;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;

    public class UniformIdAxisMatrixPos : UniformIdAxis
    {
        public UniformIdAxisMatrixPos(int id, string axisName, string keyName) : base(id, axisName, keyName)
        {
        }

        public override Variant ToVariant(object value)
        {
            return Variant.Create(((MatrixPos)value).ToString());
        }

        public override object FromString(string svalue)
        {
            return MatrixPos.Parse(svalue);
        }

        public override object FromVariant(Variant value)
        {
            return MatrixPos.Parse(value.AsString);
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
            dest.Append(((MatrixPos)value).ToString(false, false));
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override int GetValueHashCode(object value)
        {
            var mpos = (MatrixPos)value;
            // matrix pos row 0 => 65535 + column 0 => 16777215
            return (int)((((((((2166136261 ^ this.AxisId) * 16777619) ^ (mpos.Row & 0xFF)) * 16777619) ^ (mpos.Row >> 8)) * 16777619) ^ mpos.Column) * 16777619);
        }

        public override void WriteValue(BinaryWriter writer, object value)
        {
            var mpos = (MatrixPos)value;
            writer.Write7BitEncodedUInt((uint)mpos.Row);
            writer.Write7BitEncodedUInt((uint)mpos.Column);
        }

        public override object ReadValue(BinaryReader reader)
        {
            // Reads the row before the column, the order WriteValue writes them, so changing only
            // one side would misread stored data.
            var row = (int)reader.Read7BitEncodedUInt();
            var col = (int)reader.Read7BitEncodedUInt();
            return MatrixPos.Create(row, col);
        }
    }
}
