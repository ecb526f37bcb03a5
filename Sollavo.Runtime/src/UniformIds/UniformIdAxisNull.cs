/*
 * Axis for segments that carry no value. Every conversion yields null or Variant.Empty, binary
 * read and write touch no bytes, and the hash depends on the axis id alone. The canonical form is
 * the bare axis name, such as Root, which the parser's nameless alternative accepts.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System.IO;
    using System.Text;

    using Sollavo.Core.Values;

    public class UniformIdAxisNull : UniformIdAxis
    {
        /// <summary>
        /// KeyName is empty because the canonical form never shows a key.
        /// </summary>
        public UniformIdAxisNull(int id, string axisName) : base(id, axisName, string.Empty)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override object FromVariant(Variant value)
        {
            return null;
        }

        public override object FromString(string svalue)
        {
            return null;
        }

        public override int GetValueHashCode(object value)
        {
            return (int)((2166136261 ^ this.AxisId) * 16777619);
        }

        public override object ReadValue(BinaryReader reader)
        {
            return null;
        }

        public override void ToCanonicalString(object segmentValue, StringBuilder dest)
        {
            dest.Append(this.AxisName);
        }

        public override Variant ToVariant(object value)
        {
            return Variant.Empty;
        }

        public override void WriteValue(BinaryWriter writer, object value)
        {
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
        }
    }
}
