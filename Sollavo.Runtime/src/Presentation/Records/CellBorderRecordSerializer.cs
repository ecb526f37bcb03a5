/*
 * Converts a CellBorderRecord, a color and a style, to and from bytes. It writes only values, in
 * the order of the field descriptors given, so ReadType must receive the same sequence; an
 * unrecognised field id throws VersionedRecordException naming it and the type id.
 */
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    public class CellBorderRecordSerializer : RecordSerializerBaseByCtor<CellBorderRecord>
    {
        public const int ColorId = 1;
        public const int StyleId = 2;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, CellBorderRecord item)
        {
            foreach (var f in fields)
            {
                switch (f.Id)
                {
                    case ColorId:
                        // The color goes out as its packed Argb value in four bytes, and ReadType
                        // rebuilds it with Color.FromArgb from an unsigned 32-bit read.
                        writer.Write(item.Color.Argb);
                        break;
                    case StyleId:
                        writer.Write7BitEncodedInt((int)item.Style);
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", f.Id, typeHeader.TypeId));
                }
            }
        }

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref CellBorderRecord item)
        {
            foreach (var fh in fields)
            {
                switch (fh.Id)
                {
                    case ColorId:
                        item.Color = Color.FromArgb(reader.ReadUInt32());
                        break;
                    case StyleId:
                        // The cast back is unchecked, so a stored number with no matching
                        // CellBorderStyle member still yields that numeric value.
                        item.Style = (CellBorderStyle)reader.Read7BitEncodedInt();
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", fh.Id, typeHeader.TypeId));
                }
            }
        }
    }
}
