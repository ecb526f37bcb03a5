/*
 * Writes and reads a column page-break record whose only field is the column number, stored in the
 * 7-bit encoded form. Each entry in the field list is handled in order. Any id other than 1 throws
 * VersionedRecordException naming the field id and the type id.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    public class ColPageBreakRecordSerializer : RecordSerializerBaseByCtor<ColPageBreakRecord>
    {
        public const int ColId = 1;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ColPageBreakRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case ColId:
                        writer.Write7BitEncodedInt(item.Col);
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// The field list must be the one used for writing, because these methods read no field ids
        /// from the bytes. An empty list reads nothing and leaves Col unchanged.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref ColPageBreakRecord item)
        {
             foreach (var field in fields)
             {
                 switch (field.Id)
                 {
                     case ColId:
                         item.Col = reader.Read7BitEncodedInt();
                         break;

                     default:
                         throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                 }
             }
        }
    }
}
