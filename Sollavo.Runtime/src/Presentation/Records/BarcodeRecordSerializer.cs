/*
 * Serializes a barcode record as a sequence of field values whose order comes from the supplied
 * field list, not from the numeric ids. WriteType and ReadType walk the same list with matching
 * switches, so each id must be written and read with the same encoding. Any id without a case
 * aborts with a VersionedRecordException naming the id and the record's type id.
 */
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{

    [RecordTypeInfo(RecordTypeIds.Barcode)]
    public class BarcodeRecordSerializer : RecordSerializerBaseByCtor<BarcodeRecord>
    {
        #region fields

        /// <summary>
        /// Each constant must equal the Id carried by the matching RecordFieldInfoAttribute in the
        /// list, or that field falls to the default case and throws.
        /// </summary>
        public const int BindingIdId = 1;
        public const int FormatId = 2;
        public const int CodeId = 3;
        public const int DisplayCodeId = 4;

        #endregion fields

        #region write

        protected override void WriteType(BinaryWriter writer,
            RecordTypeHeader typeHeader,
            System.Collections.Generic.IEnumerable<RecordFieldInfoAttribute> fields,
            BarcodeRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                case BindingIdId:
                    // The 7-bit encoding uses one byte for values under 128 and more bytes as they
                    // grow; for example, 300 is stored as 0xAC 0x02.
                    writer.Write7BitEncodedInt(item.BindingId);
                    break;
                case FormatId:
                    writer.Write7BitEncodedInt(item.Format);
                    break;
                case CodeId:
                    writer.Write(item.Code);
                    break;
                case DisplayCodeId:
                    // DisplayCode is read back with ReadBoolean, so this write must produce a
                    // single boolean byte.
                    writer.Write(item.DisplayCode);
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
            ref BarcodeRecord item)
        {
            // Only listed ids are assigned, so properties for fields missing from the list keep
            // whatever values the item already had.
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                case BindingIdId:
                    item.BindingId = reader.Read7BitEncodedInt();
                    break;
                case FormatId:
                    item.Format = reader.Read7BitEncodedInt();
                    break;
                case CodeId:
                    item.Code = reader.ReadString();
                    break;
                case DisplayCodeId:
                    item.DisplayCode = reader.ReadBoolean();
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
