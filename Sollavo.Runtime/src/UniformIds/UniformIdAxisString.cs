/*
 * Axis whose values are strings, used verbatim in canonical text and written and read in binary
 * through the paired WriteStringOrNull and ReadNullableString helpers. A value containing '/'
 * stays whole when parsed, because the parser rejoins the pieces inside brackets.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System.IO;
    using System.Text;

    using Sollavo.Core.Collections;
    using Sollavo.Core.IO;
    using Sollavo.Core.Values;

    public class UniformIdAxisString : UniformIdAxis
    {
        public UniformIdAxisString(int id, string axisName, string keyName) : base(id, axisName, keyName)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override object FromVariant(Variant value)
        {
            return value.AsString;
        }

        public override object FromString(string svalue)
        {
            return svalue;
        }

        public override int GetValueHashCode(object value)
        {
            // The string hash from the shared Hashing helper is XORed with the axis id and then
            // multiplied by the prime, so the axis id takes part in the result.
            return (((int)Hashing.BeginHashWithString((string)value) ^ this.AxisId) * 16777619);
        }

        public override object ReadValue(BinaryReader reader)
        {
            return reader.ReadNullableString();
        }

        public override Variant ToVariant(object value)
        {
            return Variant.Create((string)value);
        }

        public override void WriteValue(BinaryWriter writer, object value)
        {
            writer.WriteStringOrNull((string)value);
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
            dest.Append((string)value);
        }
    }
}
