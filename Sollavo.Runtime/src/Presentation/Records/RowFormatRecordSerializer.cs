/*
 * Writes and reads a row-format record covering a Start to End row range with a Hidden flag and a
 * Height. Start and End use the 7-bit encoding, Hidden a one-byte Boolean and Height the dimension
 * form. The layout mirrors the column-format serializer, with Height in place of Width. Fields
 * follow the supplied list's order, and ids outside 1 to 4 throw VersionedRecordException.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class RowFormatRecordSerializer : RecordSerializerBaseByCtor<RowFormatRecord>
    {
        public const int StartId = 1;
        public const int EndId = 2;
        public const int HiddenId = 3;
        public const int HeightId = 4;

        /// <summary>
        /// Only the listed fields are written, back to back with no ids between them, so the read
        /// side needs the identical list.
        /// </summary>
        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, RowFormatRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case StartId:
                        writer.Write7BitEncodedInt(item.Start);
                        break;

                    case EndId:
                        writer.Write7BitEncodedInt(item.End);
                        break;

                    case HiddenId:
                        writer.Write(item.Hidden);
                        break;

                    case HeightId:
                        writer.Write(item.Height);
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref RowFormatRecord item)
        {
             foreach (var field in fields)
             {
                 switch (field.Id)
                 {
                     case StartId:
                         item.Start = reader.Read7BitEncodedInt();
                         break;

                     case EndId:
                         item.End = reader.Read7BitEncodedInt();
                         break;

                     case HiddenId:
                         // ReadBoolean takes one byte and treats any nonzero value as true.
                         item.Hidden = reader.ReadBoolean();
                         break;

                     case HeightId:
                         // Height must be written in the form ReadDimension expects, or every byte
                         // after it shifts.
                         item.Height = reader.ReadDimension();
                         break;

                     default:
                         throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                 }
             }
        }
    }
}
