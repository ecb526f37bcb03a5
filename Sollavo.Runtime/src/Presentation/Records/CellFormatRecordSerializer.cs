/*
 * Converts a CellFormatRecord to and from bytes for the versioned record format. WriteType and
 * ReadType walk the same field descriptors and switch on their ids; each case writes or reads one
 * value with no marker, so the two switches must pair each id with the same encoding and both
 * sides need the same field sequence. Alignments, pattern style, the index and the four border ids
 * become variable-length 7-bit integers, flags become one-byte booleans and colors four-byte Argb
 * values. An id with no case throws VersionedRecordException.
 */
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using System.Windows;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    public class CellFormatRecordSerializer : RecordSerializerBaseByCtor<CellFormatRecord>
	{
        /// <summary>
        /// Ids 1 to 13 are matched against the Id values of the field attributes passed in; a
        /// descriptor whose id has no constant here makes both methods throw, so adding a field
        /// needs a case in each switch.
        /// </summary>
        public const int IndexId = 1;
        public const int HorizontalAlignmentId = 2;
        public const int VerticalAlignmentId = 3;
        public const int WordWrapId = 4;
        public const int OcrAlignmentId = 5;
        public const int PatternBackgroundColorId = 6;
        public const int PatternForegroundColorId = 7;
        public const int PatternStyleId = 8;
        public const int LeftBorderIdId = 9;
        public const int RightBorderIdId = 10;
        public const int TopBorderIdId = 11;
        public const int BottomBorderIdId = 12;
        public const int IgnoreBackgroundForPrintId = 13;

        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, CellFormatRecord item)
        {
            foreach (var f in fields)
            {
                switch (f.Id)
                {
                    case IndexId:
                        // Index and the border ids are plain ints stored 7-bit encoded, where
                        // values under 128 take one byte and larger ones more.
                        writer.Write7BitEncodedInt(item.Index);
                        break;
                    case HorizontalAlignmentId:
                        // The alignment is stored as its numeric value, not its name, and ReadType
                        // casts the number straight back.
                        writer.Write7BitEncodedInt((int)item.HorizontalAlignment);
                        break;
                    case VerticalAlignmentId:
                        writer.Write7BitEncodedInt((int)item.VerticalAlignment);
                        break;
                    case WordWrapId:
                        writer.Write(item.WordWrap);
                        break;
                    case OcrAlignmentId:
                        writer.Write(item.OcrAlignment);
                        break;
                    case PatternBackgroundColorId:
                        // Both pattern colors are written as four-byte Argb values and restored
                        // with Color.FromArgb from ReadUInt32.
                        writer.Write(item.PatternBackgroundColor.Argb);
                        break;
                    case PatternForegroundColorId:
                        writer.Write(item.PatternForegroundColor.Argb);
                        break;
                    case PatternStyleId:
                        writer.Write7BitEncodedInt((int)item.PatternStyle);
                        break;
                    case LeftBorderIdId:
                        // LeftBorderId, RightBorderId, TopBorderId and BottomBorderId are each
                        // written as a 7-bit integer; the left, right, top, bottom order of these
                        // cases has no effect on the stream, since the descriptor order alone
                        // decides what is written first.
                        writer.Write7BitEncodedInt(item.LeftBorderId);
                        break;
                    case RightBorderIdId:
                        writer.Write7BitEncodedInt(item.RightBorderId);
                        break;
                    case TopBorderIdId:
                        writer.Write7BitEncodedInt(item.TopBorderId);
                        break;
                    case BottomBorderIdId:
                        writer.Write7BitEncodedInt(item.BottomBorderId);
                        break;
                    case IgnoreBackgroundForPrintId:
                        writer.Write(item.IgnoreBackgroundForPrint);
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", f.Id, typeHeader.TypeId));
                }
            }
        }

        /// <summary>
        /// Mirrors WriteType case for case; each assignment goes into the record through the ref
        /// parameter, and members whose ids are absent from fields keep the value they had on
        /// entry.
        /// </summary>
        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref CellFormatRecord item)
        {
            foreach (var fh in fields)
            {
                switch (fh.Id)
                {
                    case IndexId:
                        item.Index = reader.Read7BitEncodedInt();
                        break;
                    case HorizontalAlignmentId:
                        item.HorizontalAlignment = (HorizontalAlignment)reader.Read7BitEncodedInt();
                        break;
                    case VerticalAlignmentId:
                        // The cast back to System.Windows.VerticalAlignment is unchecked, so any
                        // stored number is accepted as it is.
                        item.VerticalAlignment = (System.Windows.VerticalAlignment)reader.Read7BitEncodedInt();
                        break;
                    case WordWrapId:
                        item.WordWrap = reader.ReadBoolean();
                        break;
                    case OcrAlignmentId:
                        item.OcrAlignment = reader.ReadBoolean();
                        break;
                    case PatternBackgroundColorId:
                        item.PatternBackgroundColor = Color.FromArgb(reader.ReadUInt32());
                        break;
                    case PatternForegroundColorId:
                        item.PatternForegroundColor = Color.FromArgb(reader.ReadUInt32());
                        break;
                    case PatternStyleId:
                        // PatternStyle is likewise cast back without a range check.
                        item.PatternStyle = (CellPatternStyle)reader.Read7BitEncodedInt();
                        break;
                    case LeftBorderIdId:
                        item.LeftBorderId = reader.Read7BitEncodedInt();
                        break;
                    case RightBorderIdId:
                        item.RightBorderId = reader.Read7BitEncodedInt();
                        break;
                    case TopBorderIdId:
                        item.TopBorderId = reader.Read7BitEncodedInt();
                        break;
                    case BottomBorderIdId:
                        item.BottomBorderId = reader.Read7BitEncodedInt();
                        break;
                    case IgnoreBackgroundForPrintId:
                        item.IgnoreBackgroundForPrint = reader.ReadBoolean();
                        break;
                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", fh.Id, typeHeader.TypeId));
                }
            }
        }
	}
}
