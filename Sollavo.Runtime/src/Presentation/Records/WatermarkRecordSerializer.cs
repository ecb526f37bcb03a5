/*
 * Serializes a watermark as two 7-bit encoded integers, a binding id and a text format, in the
 * order the supplied field list gives. Reading walks the same list and assigns each value back. An
 * id without a case throws a VersionedRecordException naming the id and the type id.
 */
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;

namespace Sollavo.Runtime.Presentation.Records
{

    [RecordTypeInfo(RecordTypeIds.Watermark)]
    public class WatermarkRecordSerializer : RecordSerializerBaseByCtor<WatermarkRecord>
    {
        #region fields

        /// <summary>
        /// These must equal the Ids carried by the RecordFieldInfoAttribute list; any other id
        /// reaches the default case and throws.
        /// </summary>
        public const int BindingIdId = 1;
        public const int TextFormatId = 2;

        #endregion fields

        #region write

        protected override void WriteType(BinaryWriter writer,
            RecordTypeHeader typeHeader,
            System.Collections.Generic.IEnumerable<RecordFieldInfoAttribute> fields,
            WatermarkRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                case BindingIdId:
                    writer.Write7BitEncodedInt(item.BindingId);
                    break;
                case TextFormatId:
                    // TextFormat is an integer stored in 7-bit form; for example, 5 takes one byte
                    // and 200 takes two.
                    writer.Write7BitEncodedInt(item.TextFormat);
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
            ref WatermarkRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                case BindingIdId:
                    // Ids not in the list leave their properties as they were on the item passed
                    // by ref.
                    item.BindingId = reader.Read7BitEncodedInt();
                    break;
                case TextFormatId:
                    item.TextFormat = reader.Read7BitEncodedInt();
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
