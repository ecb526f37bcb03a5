/*
 * Converts a TextFormatRecord, with its font family, size, stretch, weight, style flags and color,
 * to and from bytes in the versioned record format. For each field descriptor WriteType stores one
 * bare value and ReadType reads the same type back, so both need an identical descriptor sequence
 * and matching encodings per id. An id with no case throws VersionedRecordException.
 */
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    public class TextFormatRecordSerializer : RecordSerializerBaseByCtor<TextFormatRecord>
    {
        public const int FamilyId = 1;
        public const int ItalicId = 2;
        public const int SizeId = 3;
        public const int StretchId = 4;
        public const int StrikethroughId = 5;
        public const int TextColorId = 6;
        public const int UnderlineId = 7;
        public const int WeightId = 8;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, TextFormatRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case FamilyId:
                        // Null and empty families are both written as an empty string, so a null
                        // Family reads back as empty rather than null.
                        writer.Write(string.IsNullOrEmpty(item.Family) ? string.Empty : item.Family);
                        break;
                    case ItalicId:
                        // Italic, Strikethrough and Underline are each a one-byte boolean.
                        writer.Write(item.Italic);
                        break;
                    case SizeId:
                        // Size is written with the writer overload for its type and read with
                        // ReadDimension, so the two must stay in step.
                        writer.Write(item.Size);
                        break;
                    case StretchId:
                        // Stretch and Weight are plain ints stored 7-bit encoded, so values below
                        // 128 take a single byte.
                        writer.Write7BitEncodedInt(item.Stretch);
                        break;
                    case StrikethroughId:
                        writer.Write(item.Strikethrough);
                        break;
                    case TextColorId:
                        // The text color is four bytes of packed Argb, restored with
                        // Color.FromArgb over a ReadUInt32.
                        writer.Write(item.TextColor.Argb);
                        break;
                    case UnderlineId:
                        writer.Write(item.Underline);
                        break;
                    case WeightId:
                        writer.Write7BitEncodedInt(item.Weight);
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// Fills the record through its ref parameter; members whose ids are not among fields keep
        /// whatever value they had on entry.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref TextFormatRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case FamilyId:
                        item.Family = reader.ReadString();
                        break;
                    case ItalicId:
                        item.Italic = reader.ReadBoolean();
                        break;
                    case SizeId:
                        item.Size = reader.ReadDimension();
                        break;
                    case StretchId:
                        item.Stretch = reader.Read7BitEncodedInt();
                        break;
                    case StrikethroughId:
                        item.Strikethrough = reader.ReadBoolean();
                        break;
                    case TextColorId:
                        item.TextColor = Color.FromArgb(reader.ReadUInt32());
                        break;
                    case UnderlineId:
                        item.Underline = reader.ReadBoolean();
                        break;
                    case WeightId:
                        item.Weight = reader.Read7BitEncodedInt();
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }
        }
    }
}
