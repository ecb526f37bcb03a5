/*
 * Converts a ValueFormatRecord, a format string and a ValueFormatType, to and from bytes. It
 * writes bare values in field-descriptor order that ReadType must follow exactly, and unknown ids
 * throw VersionedRecordException.
 */
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Runtime.Calculation.Formatting;
using System.Collections.Generic;
using System.IO;


namespace Sollavo.Runtime.Presentation.Records
{
    public class ValueFormatRecordSerializer : RecordSerializerBaseByCtor<ValueFormatRecord>
    {
        public const int FormatId = 1;
        public const int ValueFormatTypeId = 2;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ValueFormatRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case FormatId:
                        // A null Format is written as an empty string, so it reads back as empty,
                        // never null.
                        writer.Write(string.IsNullOrEmpty(item.Format) ? string.Empty : item.Format);
                        break;
                    case ValueFormatTypeId:
                        // The type is stored as its numeric enum value in 7-bit form.
                        writer.Write7BitEncodedInt((int)item.ValueFormatType);
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// Assigns through ref, so ids not in fields leave those members unchanged.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref ValueFormatRecord item)
        {
            foreach (var fh in fields)
            {
                switch (fh.Id)
                {
                    case FormatId:
                        item.Format = reader.ReadString();
                        break;
                    case ValueFormatTypeId:
                        // The cast back is unchecked, so a number with no ValueFormatType member
                        // is kept as an undefined enum value rather than rejected.
                        item.ValueFormatType = (ValueFormatType)reader.Read7BitEncodedInt();
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", fh.Id, typeHeader.TypeId));
                }
            }
        }
    }
}
