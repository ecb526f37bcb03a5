/*
 * Writes and reads a record holding three format numbers (cell, text and value), each as a 7-bit
 * encoded int. Fields follow the order of the supplied list. An id outside 1 to 3 throws
 * VersionedRecordException on both the write and the read path.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class FormatTupleRecordSerializer : RecordSerializerBaseByCtor<FormatTupleRecord>
    {
        public const int CellFormatId = 1;
        public const int TextFormatId = 2;
        public const int ValueFormatId = 3;

        /// <summary>
        /// A list that leaves out a field skips it. The read side then leaves that property as it
        /// was on the item passed in.
        /// </summary>
        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, FormatTupleRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case CellFormatId:
                        // In the 7-bit encoding a value under 128 fits in one byte, while 200
                        // needs two.
                        writer.Write7BitEncodedInt(item.CellFormat);
                        break;

                    case TextFormatId:
                        writer.Write7BitEncodedInt(item.TextFormat);
                        break;

                    case ValueFormatId:
                        writer.Write7BitEncodedInt(item.ValueFormat);
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// Reads use the same encoding, so the field list must match the one the bytes were written
        /// with.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref FormatTupleRecord item)
        {
             foreach (var field in fields)
             {
                 switch (field.Id)
                 {
                     case CellFormatId:
                         item.CellFormat = reader.Read7BitEncodedInt();
                         break;

                     case TextFormatId:
                         item.TextFormat = reader.Read7BitEncodedInt();
                         break;

                     case ValueFormatId:
                         item.ValueFormat = reader.Read7BitEncodedInt();
                         break;

                     default:
                         throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                 }
             }
        }
    }
}
