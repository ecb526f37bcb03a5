/*
 * Writes and reads a row page-break record whose only field is the row number, stored in the 7-bit
 * encoded form. Fields come from the supplied list in order. An id other than 1 throws
 * VersionedRecordException naming the field id and the type id.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class RowPageBreakRecordSerializer : RecordSerializerBaseByCtor<RowPageBreakRecord>
    {
        public const int RowId = 1;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, RowPageBreakRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case RowId:
                        writer.Write7BitEncodedInt(item.Row);
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// An empty field list reads nothing and leaves Row as it was on the item. A duplicated id
        /// reads the value twice and keeps the second.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref RowPageBreakRecord item)
        {
             foreach (var field in fields)
             {
                 switch (field.Id)
                 {
                     case RowId:
                         item.Row = reader.Read7BitEncodedInt();
                         break;

                     default:
                         throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                 }
             }
        }
    }
}
