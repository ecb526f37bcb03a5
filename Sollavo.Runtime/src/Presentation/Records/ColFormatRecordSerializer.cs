/*
 * Writes and reads a column-format record, handling one field per entry in the supplied list, in
 * that list's order. Start and End use the 7-bit encoding, Hidden a one-byte Boolean and Width the
 * dimension form. Each read case must match its write case byte for byte. Any id outside 1 to 4
 * throws VersionedRecordException on either side.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class ColFormatRecordSerializer : RecordSerializerBaseByCtor<ColFormatRecord>
    {
        public const int StartId = 1;
        public const int EndId = 2;
        public const int HiddenId = 3;
        public const int WidthId = 4;

        /// <summary>
        /// Nothing is written between fields, so the reader must receive the same field list in the
        /// same order to split the bytes correctly.
        /// </summary>
        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ColFormatRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case StartId:
                        // Small column numbers stay short in the 7-bit form: 100 takes one byte
                        // and 300 takes two.
                        writer.Write7BitEncodedInt(item.Start);
                        break;

                    case EndId:
                        writer.Write7BitEncodedInt(item.End);
                        break;

                    case HiddenId:
                        writer.Write(item.Hidden);
                        break;

                    case WidthId:
                        writer.Write(item.Width);
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref ColFormatRecord item)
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
                         item.Hidden = reader.ReadBoolean();
                         break;

                     case WidthId:
                         item.Width = reader.ReadDimension();
                         break;

                     default:
                         throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                 }
             }
        }
    }
}
