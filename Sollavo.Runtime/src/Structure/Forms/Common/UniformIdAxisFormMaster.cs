/*
 * Converts form master ids on one uniform id axis between object, Variant, text and binary forms,
 * and hashes them. The Variant and binary forms carry year, name, version and period, while
 * ValueString writes only the name and FromString parses text through a name-only parser.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using Sollavo.Core.Collections;
    using Sollavo.Core.IO;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.Structure.Forms.Masters;
    using Sollavo.Runtime.UniformIds;

    public class UniformIdAxisFormMaster : UniformIdAxis
    {
        // Конструктор.
        public UniformIdAxisFormMaster(int id, string axisName, string keyName)
            : base(id, axisName, keyName)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override Variant ToVariant(object value)
        {
            FormMasterId formMasterId = (FormMasterId)value;
            Variant yearNum = Variant.Create(formMasterId.Year);
            Variant name = Variant.Create(formMasterId.Name);
            Variant version = Variant.CreateNullable(formMasterId.Version);
            Variant period = Variant.CreateNullable(formMasterId.Period);
            // The array order year, name, version, period is the order FromVariant reads by index
            // 0 to 3; a null version or period stays null through CreateNullable.
            return Variant.Create<Variant[]>(new[] { yearNum, name, version, period });
        }

        public override object FromString(string svalue)
        {
            // Распознавание строкового представления через парсер.
            var parser = new NameOnlyFormMasterIdParser();
            return FormMasterId.Parse(svalue, parser);
        }

        public override object FromVariant(Variant value)
        {
            List<Variant> all = value.ActualValue<IEnumerable<Variant>>().ToList();

            // Собрать в метаформу.
            return new FormMasterId
                       {
                           Year = all[0].AsInt32,
                           Name = all[1].ActualNullableString(),
                           Version = all[2].ActualNullableInteger(),
                           Period = all[3].ActualNullableInteger()
                       };
        }

        protected override void ValueString(object value, System.Text.StringBuilder dest)
        {
            var formMasterId = (FormMasterId)value;
            dest.Append(formMasterId.Name);
        }

        public override int GetValueHashCode(object value)
        {
            var formMasterId = (FormMasterId)value;
            uint hx = Hashing.BeginHashWithString(formMasterId.Name);
            hx = ((hx ^ (uint)AxisId) * Hashing.FNVPrime32);
            // Year is not mixed into the hash; a missing version or period is replaced by the
            // fixed default 85 before it is xored in.
            hx = ((hx ^ (uint)formMasterId.Version.GetValueOrDefault(85)) * Hashing.FNVPrime32);
            hx = ((hx ^ (uint)formMasterId.Period.GetValueOrDefault(85)) * Hashing.FNVPrime32);
            return (int)hx;
        }

        public override void WriteValue(System.IO.BinaryWriter writer, object value)
        {
            var formMasterId = (FormMasterId)value;
            writer.WriteStringOrNull(formMasterId.Name);
            writer.Write7BitEncodedUInt((uint)formMasterId.Year);
            // A missing version or period is written as -1, which as uint is 4294967295 and takes
            // five bytes; ReadValue must read the four fields in this same order.
            writer.Write7BitEncodedUInt((uint)formMasterId.Version.GetValueOrDefault(-1));
            writer.Write7BitEncodedUInt((uint)formMasterId.Period.GetValueOrDefault(-1));
        }

        public override object ReadValue(System.IO.BinaryReader reader)
        {
            string name = reader.ReadNullableString();
            uint year = reader.Read7BitEncodedUInt();
            uint version = reader.Read7BitEncodedUInt();
            uint period = reader.Read7BitEncodedUInt();
            // Casting 4294967295 back to int gives -1, so the negative check turns it into null
            // again, restoring the missing version or period.
            return FormMasterId.Create((int)year, name, period: (int)period < 0 ? null : (int)period, version: (int)version < 0 ? null : (int)version);
        }
    }
}
