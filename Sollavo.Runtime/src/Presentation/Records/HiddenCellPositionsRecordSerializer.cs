/*
 * Converts a HiddenCellPositionsRecord, a matrix position and a binding id, to and from bytes. It
 * writes bare values in field-descriptor order, so reading needs that same sequence, and unknown
 * ids throw VersionedRecordException.
 */
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    public class HiddenCellPositionsRecordSerializer : RecordSerializerBaseByCtor<HiddenCellPositionsRecord>
    {
        public const int PositionId = 1;
        public const int BindingIdId = 2;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, HiddenCellPositionsRecord item)
        {
            foreach (var f in fields)
            {
                switch (f.Id)
                {
                    case PositionId:
                        // Position is written with the writer overload for its type and read back
                        // with ReadMatrixPos; any other pairing would shift every value that
                        // follows.
                        writer.Write(item.Position);
                        break;
                    case BindingIdId:
                        writer.Write7BitEncodedInt(item.BindingId);
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", f.Id, typeHeader.TypeId));
                }
            }
        }

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref HiddenCellPositionsRecord item)
        {
            foreach (var fh in fields)
            {
                switch (fh.Id)
                {
                    case PositionId:
                        item.Position = reader.ReadMatrixPos();
                        break;
                    case BindingIdId:
                        // BindingId is read as a 7-bit integer, matching how WriteType stores it,
                        // into the ref record; a descriptor list without this id leaves the
                        // existing BindingId untouched.
                        item.BindingId = reader.Read7BitEncodedInt();
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", fh.Id, typeHeader.TypeId));
                }
            }
        }
    }
}
