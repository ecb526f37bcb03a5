/*
 * Converts a BorderRecord to and from bytes for the versioned record format. For each field
 * descriptor it is handed, WriteType emits just that field's value and ReadType reads the same
 * value type back into the record, so no per-field marker is written inside these methods. Both
 * sides must therefore see the same field sequence, or every later value is read from the wrong
 * offset. Any id without a case throws VersionedRecordException.
 */
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    public class BorderRecordSerializer : RecordSerializerBaseByCtor<BorderRecord>
    {
        /// <summary>
        /// Each constant is compared with the Id of the attribute supplied for a field, so changing
        /// one makes its case pick up a different field.
        /// </summary>
        public const int RangeId = 1;
        public const int BorderIdId = 2;
        public const int LeftId = 3;
        public const int TopId = 4;
        public const int RightId = 5;
        public const int BottomId = 6;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, BorderRecord item)
        {
            foreach (var f in fields)
            {
                switch (f.Id)
                {
                    case RangeId:
                        writer.Write(item.Range);
                        break;
                    case BorderIdId:
                        // BorderId is written as a variable-length 7-bit integer, so a small id
                        // such as 5 takes one byte; ReadType must use Read7BitEncodedInt to stay
                        // in step.
                        writer.Write7BitEncodedInt(item.BorderId);
                        break;
                    case LeftId:
                        // The four side flags are plain booleans of one byte each, mirrored by
                        // ReadBoolean in ReadType.
                        writer.Write(item.Left);
                        break;
                    case TopId:
                        writer.Write(item.Top);
                        break;
                    case RightId:
                        writer.Write(item.Right);
                        break;
                    case BottomId:
                        writer.Write(item.Bottom);
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", f.Id, typeHeader.TypeId));
                }
            }
        }

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref BorderRecord item)
        {
            foreach (var fh in fields)
            {
                switch (fh.Id)
                {
                    case RangeId:
                        item.Range = reader.ReadMatrixRange();
                        break;
                    case BorderIdId:
                        item.BorderId = reader.Read7BitEncodedInt();
                        break;
                    case LeftId:
                        item.Left = reader.ReadBoolean();
                        break;
                    case TopId:
                        item.Top = reader.ReadBoolean();
                        break;
                    case RightId:
                        item.Right = reader.ReadBoolean();
                        break;
                    case BottomId:
                        item.Bottom = reader.ReadBoolean();
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", fh.Id, typeHeader.TypeId));
                }
            }
        }
    }
}
