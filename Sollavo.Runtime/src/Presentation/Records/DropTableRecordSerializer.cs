/*
 * Serializes drop table settings: a binding id and an enum kind as 7-bit encoded ints, three
 * boolean flags, a matrix range, and four strings. Both methods follow the order of the supplied
 * field list, so write and read must be driven by the same list for the values to line up. An id
 * with no case throws a VersionedRecordException. Null strings are written as empty, so a listed
 * string field never comes back null.
 */
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{
    [RecordTypeInfo(RecordTypeIds.DropTable)]
    public class DropTableRecordSerializer : RecordSerializerBaseByCtor<DropTableRecord>
    {
         #region fields

        /// <summary>
        /// Each constant must match the Id of a RecordFieldInfoAttribute in the list passed in. An
        /// id that matches none of them reaches the default case and throws.
        /// </summary>
        public const int BindingIdId = 1;
        public const int LimitToListId = 2;
       public const int IncludeBlankId = 3;
        public const int EditOnlyId = 4;
      public const int MappingRangeId = 5;
        public const int DropTableTypeId = 6;
        public const int ReturnColumnId = 7;
        public const int SourceId = 8;
        public const int DestinationId = 9;
        public const int DisplayColumnsId = 10;

        #endregion fields

        #region write

        protected override void WriteType(BinaryWriter writer,
            RecordTypeHeader typeHeader,
            System.Collections.Generic.IEnumerable<RecordFieldInfoAttribute> fields,
            DropTableRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                case BindingIdId:
                    writer.Write7BitEncodedInt(item.BindingId);
                    break;
                case LimitToListId:
                    // Each boolean flag takes one byte and is read back with ReadBoolean in the
                    // same position.
                    writer.Write(item.LimitToList);
                    break;
                case IncludeBlankId:
                    writer.Write(item.IncludeBlank);
                    break;
                case EditOnlyId:
                    writer.Write(item.EditOnly);
                    break;
                case MappingRangeId:
                    // This write is paired with ReadMatrixRange on the read side, so the range
                    // encoding must stay the same in both directions.
                    writer.Write(item.MappingRange);
                    break;
                case DropTableTypeId:
                    // The enum is stored as its underlying number; for example, a member with
                    // value 2 becomes the single byte 0x02.
                    writer.Write7BitEncodedInt((int)item.DropTableType);
                    break;
                case ReturnColumnId:
                    // BinaryWriter.Write(string) throws on null, so null is replaced by an empty
                    // string. A null ReturnColumn therefore reads back as an empty string, and the
                    // same holds for the three strings below.
                    writer.Write(string.IsNullOrEmpty(item.ReturnColumn) ? string.Empty : item.ReturnColumn);
                    break;
                case SourceId:
                    writer.Write(string.IsNullOrEmpty(item.Source) ? string.Empty : item.Source);
                    break;
                case DestinationId:
                    writer.Write(string.IsNullOrEmpty(item.Destination) ? string.Empty : item.Destination);
                    break;
                case DisplayColumnsId:
                    writer.Write(string.IsNullOrEmpty(item.DisplayColumns) ? string.Empty : item.DisplayColumns);
                    break;

                default:
                    throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
                        field.Id, typeHeader.TypeId));
                }
            }
        }

        #endregion write

        #region read

        protected override void ReadType(BinaryReader reader,
            RecordTypeHeader typeHeader,
            System.Collections.Generic.IEnumerable<RecordFieldInfoAttribute> fields,
            ref DropTableRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                case BindingIdId:
                    item.BindingId = reader.Read7BitEncodedInt();
                    break;
                case LimitToListId:
                    item.LimitToList = reader.ReadBoolean();
                    break;
                case IncludeBlankId:
                    item.IncludeBlank = reader.ReadBoolean();
                    break;
                case EditOnlyId:
                    item.EditOnly = reader.ReadBoolean();
                    break;
                case MappingRangeId:
                    item.MappingRange = reader.ReadMatrixRange();
                    break;
                case DropTableTypeId:
                    // The stored number is cast straight back to DropTableType, so a member's
                    // numeric value must not change once data has been written with it.
                    item.DropTableType = (DropTableType)reader.Read7BitEncodedInt();
                    break;
                case ReturnColumnId:
                    // These strings come back as empty rather than null when they were null on
                    // write.
                    item.ReturnColumn = reader.ReadString();
                    break;
                case SourceId:
                    item.Source = reader.ReadString();
                    break;
                case DestinationId:
                    item.Destination = reader.ReadString();
                    break;
                case DisplayColumnsId:
                    item.DisplayColumns = reader.ReadString();
                    break;

                default:
                    throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
                        field.Id, typeHeader.TypeId));
                }
            }
        }

        #endregion read
    }
}
