/*
 * Converts form keys on one uniform id axis between object, Variant, text and binary forms, and
 * hashes them. Text and binary keep only the name and instance id, while FromVariant also accepts
 * a nested shape carrying a second name part. ValueString writes name:instance, which FromString
 * reads back through its two-part branch.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System;
    using System.IO;
    using System.Text;
    using Sollavo.Core.Collections;
    using Sollavo.Core.IO;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Ось для обозначения формы по FormKey.
    /// </summary>
    public class UniformIdAxisFormKey : UniformIdAxis
    {
        // Конструктор.
        public UniformIdAxisFormKey(int id, string axisName, string keyName)
            : base(id, axisName, keyName)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override Variant ToVariant(object value)
        {
            FormKey formKey = (FormKey)value;
            Variant formName = Variant.Create(formKey.Name);
            Variant formInstance = Variant.Create(formKey.InstanceId);
            return Variant.Create(EnhancedValue.Create(formName, formInstance));
        }

        /// <summary>
        /// Empty pieces are dropped before counting, so "Main:3" gives two parts and
        /// FormKey("Main", null, 3), while "Main:M:3" takes the three-part path; a non-numeric last
        /// part makes Convert.ToInt32 throw.
        /// </summary>
        public override object FromString(string svalue)
        {
            string[] parts = svalue.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2)
            {
                // Значит, тут имя метаформы и версия.
                return new FormKey(parts[0], null, Convert.ToInt32(parts[1]));
            }

            // Значит, три части.
            return new FormKey(parts[0], parts[1], Convert.ToInt32(parts[2]));
        }

        public override object FromVariant(Variant value)
        {
            // Значение - одно.
            EnhancedValue mainValue = value.ActualValue<EnhancedValue>();

            // Основная значимая часть.
            string formNameValue = mainValue.Value.AsString;

            // Части ключа, только в случае если это enhanced value.
            string formMasterNameValue = null;
            // ToVariant builds the flat shape, name with the instance in ExtraData; the nested
            // shape name, (second name, instance) steps one level down here so the instance is
            // read from the inner ExtraData.
            if (mainValue.ExtraData.IsEnhancedValue)
            {
                mainValue = mainValue.ExtraData.AsEnhancedValue;
                formMasterNameValue = mainValue.Value.AsString;
            }

            // Вторая часть.
            int instance = mainValue.ExtraData.AsInt32;

            return new FormKey(formNameValue, formMasterNameValue, instance);
        }

        public override int GetValueHashCode(object value)
        {
            var formKey = (FormKey)value;
            uint hx = Hashing.BeginHashWithString(formKey.Name);
            // Name hash, then axis id, then instance are each xored in and multiplied by the FNV
            // prime, so the same key on axes with different ids usually hashes differently.
            hx = ((hx ^ (uint)AxisId) * Hashing.FNVPrime32);
            hx = ((hx ^ (uint)formKey.InstanceId) * Hashing.FNVPrime32);
            return (int)hx;
        }

        public override object ReadValue(BinaryReader reader)
        {
            string formNameValue = reader.ReadNullableString();
            int instance = (int)reader.Read7BitEncodedUInt();
            return FormKey.Create(formNameValue, instance);
        }

        public override void WriteValue(BinaryWriter writer, object value)
        {
            var formKey = (FormKey)value;

            writer.WriteStringOrNull(formKey.Name);
            // The instance is cast to uint for the 7-bit encoding and ReadValue casts it back to
            // int, so a negative instance survives, though it takes five bytes instead of one.
            writer.Write7BitEncodedUInt((uint)formKey.InstanceId);
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
            var formKey = (FormKey)value;
            dest.Append(formKey.Name);
            dest.Append(':');
            dest.Append(formKey.InstanceId);
        }
    }
}
