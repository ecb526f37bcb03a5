/*
 * Axis whose segment values are Guids. In canonical text they are written as 32 hex digits without
 * hyphens, which Guid.Parse reads back, and they are carried as Guid Variants or as raw Guid
 * binary.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System;
    using System.IO;
    using System.Text;

    using Sollavo.Core.IO;
    using Sollavo.Core.Values;

    public class UniformIdAxisGuid : UniformIdAxis
    {
        public UniformIdAxisGuid(int id, string axisName, string keyName) : base(id, axisName, keyName)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override Variant ToVariant(object value)
        {
            return Variant.Create((Guid)value);
        }

        public override object FromString(string svalue)
        {
            return Guid.Parse(svalue);
        }

        public override object FromVariant(Variant value)
        {
            return value.AsGuid;
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
            dest.Append(((Guid)value).ToString("N"));
        }

        public override int GetValueHashCode(object value)
        {
            var gvalue = (Guid)value;
            // Seeds with the axis id as the base hash does, then XORs in the Guid's own hash with
            // no final multiply, so the axis id takes part in the result.
            return (int)((((2166136261 ^ this.AxisId) * 16777619) ^ gvalue.GetHashCode()));
        }

        public override void WriteValue(BinaryWriter writer, object value)
        {
            var gvalue = (Guid)value;
            writer.Write(gvalue);
        }

        public override object ReadValue(BinaryReader reader)
        {
            return reader.ReadGuid();
        }
    }
}
