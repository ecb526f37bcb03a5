/*
 * Writes and reads a record that ties an axis and an index to a binding number, all three as 7-bit
 * encoded ints. The axis is stored as its MatrixAxis enum number and cast back on read. Fields
 * follow the supplied list's order, and any id outside 1 to 3 throws VersionedRecordException.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Records
{
    public class RowColVisibilityRecordSerializer : RecordSerializerBaseByCtor<RowColVisibilityRecord>
    {
        public const int AxisId = 1;
        public const int IndexId = 2;
        public const int BindingId = 3;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, RowColVisibilityRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case AxisId:
                        // Because the enum's number is stored, renumbering MatrixAxis members
                        // would change what stored records decode to.
                        writer.Write7BitEncodedInt((int)item.Axis);
                        break;

                    case IndexId:
                        writer.Write7BitEncodedInt(item.Index);
                        break;

                    case BindingId:
                        writer.Write7BitEncodedInt(item.Binding);
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// The item passed by ref is filled in place, and fields missing from the list keep their
        /// current values.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref RowColVisibilityRecord item)
        {
             foreach (var field in fields)
             {
                 switch (field.Id)
                 {
                     case AxisId:
                         // The cast does not check the value, so a number with no MatrixAxis
                         // member still produces an enum holding that number.
                         item.Axis = (MatrixAxis)reader.Read7BitEncodedInt();
                         break;

                     case IndexId:
                         item.Index = reader.Read7BitEncodedInt();
                         break;

                     case BindingId:
                         item.Binding = reader.Read7BitEncodedInt();
                         break;

                     default:
                         throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                 }
             }
        }
    }
}
