/*
 * Converts view cell positions on one uniform id axis, each a row and a column position of
 * section, index and record, to and from Variant and binary forms, formats them as text, and
 * hashes them. All forms use one order: row section, index, record, then column section, index,
 * record.
 */
namespace Sollavo.Runtime.Structure.Forms.Common
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Sollavo.Core.Collections;
    using Sollavo.Core.IO;
    using Sollavo.Core.Layout;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// Ось для позиций ячеек в представлении.
    /// </summary>
    public class UniformIdAxisViewPosId : UniformIdAxis
    {
        // Конструктор.
        public UniformIdAxisViewPosId(int id, string axisName, string keyName)
            : base(id, axisName, keyName)
        {
        }

        public override bool IsRelative
        {
            get { return false; }
        }

        public override Variant ToVariant(object value)
        {
            var id = (ViewPosId)value;
            // Six flat parts; FromVariant rebuilds the row from indexes 0 to 2 and the column from
            // 3 to 5, so this order must stay the same.
            Variant result = Variant.Create<Variant[]>(new[] {
                Variant.Create(id.RowPos.Section),
                Variant.Create(id.RowPos.Index),
                Variant.Create(id.RowPos.Record),
                Variant.Create(id.ColPos.Section),
                Variant.Create(id.ColPos.Index),
                Variant.Create(id.ColPos.Record) });
            return result;
        }

        public override object FromString(string svalue)
        {
            // Никак. Парсить кавычки жаба не дает.
            throw new System.NotImplementedException();
        }

        public override object FromVariant(Variant value)
        {
            // The list must hold at least six parts, or indexing past its end throws.
            var list = value.ActualValue<IEnumerable<Variant>>().ToArray();

            var row = new RowColId(
                list[0].ActualValue<int>()
                , list[1].ActualValue<int>()
                , list[2].ActualValue<int>()
                );

            var col = new RowColId(
                list[3].ActualValue<int>()
                , list[4].ActualValue<int>()
                , list[5].ActualValue<int>()
                );

            return new ViewPosId(row, col);
        }

        protected override void ValueString(object value, StringBuilder dest)
        {
            var id = (ViewPosId)value;
            dest.Append("[");
            dest.Append(id.RowPos.Section);
            dest.Append(",");
            dest.Append(id.RowPos.Index);
            dest.Append(",");
            dest.Append(id.RowPos.Record);
            dest.Append(",");
            dest.Append(id.ColPos.Section);
            dest.Append(",");
            dest.Append(id.ColPos.Index);
            dest.Append(",");
            dest.Append(id.ColPos.Record);
            dest.Append("]");
        }

        public override int GetValueHashCode(object value)
        {
            var id = (ViewPosId)value;
            // The axis id is mixed into the FNV basis first, then the position combines its own
            // hash onto that seed.
            uint seedHash = (uint)((Hashing.EmptyFNVBasis ^ AxisId) * Hashing.FNVPrime32);
            uint hash = id.CombineHashCode(seedHash);
            return (int)hash;
        }

        public override void WriteValue(System.IO.BinaryWriter writer, object value)
        {
            var id = (ViewPosId)value;
            // Each value is cast to uint for the 7-bit encoding, so small values take one byte; a
            // negative one such as -1 becomes 4294967295, takes five bytes, and ReadRowColId casts
            // it back to -1.
            writer.Write7BitEncodedUInt((uint)id.RowPos.Section);
            writer.Write7BitEncodedUInt((uint)id.RowPos.Index);
            writer.Write7BitEncodedUInt((uint)id.RowPos.Record);
            writer.Write7BitEncodedUInt((uint)id.ColPos.Section);
            writer.Write7BitEncodedUInt((uint)id.ColPos.Index);
            writer.Write7BitEncodedUInt((uint)id.ColPos.Record);
        }

        public override object ReadValue(System.IO.BinaryReader reader)
        {
            // C# evaluates arguments left to right, so the first ReadRowColId call consumes the
            // three row values written first and the second takes the column values.
            return new ViewPosId(ReadRowColId(reader), ReadRowColId(reader));
        }

        private static RowColId ReadRowColId(System.IO.BinaryReader reader)
        {
            // Reads section, index and record in the order WriteValue writes them; the first
            // value, named headerInt here, is the section and goes first to RowColId.
            uint headerInt = reader.Read7BitEncodedUInt();
            int index = (int)reader.Read7BitEncodedUInt();
            int recordIndex = (int)reader.Read7BitEncodedUInt();
            return new RowColId((int)headerInt, index, recordIndex);
        }
    }
}
