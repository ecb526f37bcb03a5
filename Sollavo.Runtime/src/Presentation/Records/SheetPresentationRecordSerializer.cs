/*
 * Serializes a sheet's presentation: index, name and size, tab order and limit, and many nested
 * collections such as merged ranges, cell formats, images, lines, page breaks, borders and hidden
 * cells. The write path walks the given field list and emits each value through the writer or
 * Record.WriteArray. The read path walks the list in the same order and rebuilds each value with
 * the matching reader call or Record.ReadArray. When the item's Simplify flag is set, merged
 * ranges, spreadsheet cells, formatted text, borders and center-across ranges are written as empty
 * arrays, so they come back empty on read.
 */
using System;
using System.IO;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Records
{
    [RecordTypeInfo(RecordTypeIds.SheetPresentation)]
    public class SheetPresentationRecordSerializer : RecordSerializerBaseByCtor<SheetPresentationRecord>
    {
        #region fields

        /// <summary>
        /// Ids are matched against each RecordFieldInfoAttribute in the list. These methods write
        /// no ids, so each value is found only by its position in that list.
        /// </summary>
        public const int IndexId = 1;
        public const int NameId = 2;
        public const int HeightId = 3;
        public const int WidthId = 4;
        public const int TabOrderId = 5;
        public const int SheetLimitId = 6;
        public const int MergedRangesId = 7;
        public const int ExpandableSectionsId = 8;
        public const int RowFormatSpansId = 9;
        public const int ColFormatSpansId = 10;
        public const int PrintAreasId = 11;
        public const int RowColVisibilityId = 12;
        public const int SpreadsheetCellsId = 13;
        public const int FormattedTextId = 14;
        public const int ImagesId = 15;
        public const int LinesId = 16;
        public const int RowPageBreaksId = 17;
        public const int ColPageBreaksId = 18;
        public const int PrintTheseRowsId = 19;
        public const int BordersId = 20;
        public const int CenterAcrossCellsId = 21;
        public const int HiddenCellPositionsId = 22;

        #endregion fields

        #region write

        protected override void WriteType(BinaryWriter writer,
            RecordTypeHeader typeHeader,
            System.Collections.Generic.IEnumerable<RecordFieldInfoAttribute> fields,
            SheetPresentationRecord item)
        {
            // Despite its name, the loop variable holds a field attribute, and only its Id is
            // used.
            foreach (var typeInfo in fields)
            {
                switch (typeInfo.Id)
                {
                case IndexId:
                    writer.Write7BitEncodedInt(item.Index);
                    break;
                case NameId:
                    // Null names become empty strings because BinaryWriter.Write(string) throws on
                    // null.
                    writer.Write(string.IsNullOrEmpty(item.Name) ? string.Empty : item.Name);
                    break;
                case HeightId:
                    // Height and Width go through writer overloads that are paired with
                    // ReadDimension, so both sides must agree on the dimension encoding.
                    writer.Write(item.Height);
                    break;
                case WidthId:
                    writer.Write(item.Width);
                    break;
                case TabOrderId:
                    // TabOrder is stored as its underlying number and cast straight back on read.
                    writer.Write7BitEncodedInt((int)item.TabOrder);
                    break;
                case SheetLimitId:
                    writer.Write(item.SheetLimit);
                    break;
                case MergedRangesId:
                    // With Simplify set, an empty array is written instead of MergedRanges; for
                    // example, 12 merged ranges on the item still read back as zero. Each element
                    // is written by the delegate and read back by ReadMatrixRange.
                    Record.WriteArray(writer,
                        item.Simplify ? new MatrixRange[0] : item.MergedRanges,
                        (w, i) => { w.Write(i); });
                    break;
                case ExpandableSectionsId:
                    // Record collections use the WriteArray overload without a delegate, and
                    // ReadType names the concrete element type for each. The element type written
                    // here must therefore match the one read below for the same id.
                    Record.WriteArray(writer, item.ExpandableSections);
                    break;
                case RowFormatSpansId:
                    Record.WriteArray(writer, item.RowFormatSpans);
                    break;
                case ColFormatSpansId:
                    Record.WriteArray(writer, item.ColFormatSpans);
                    break;
                case PrintAreasId:
                    Record.WriteArray(writer, item.PrintAreas);
                    break;
                case RowColVisibilityId:
                    Record.WriteArray(writer, item.RowColVisibility);
                    break;
                case SpreadsheetCellsId:
                    // Simplify drops the cell-level detail by writing empty arrays for cells and
                    // formatted text, while the row and column formats above are still written in
                    // full.
                    Record.WriteArray(writer, item.Simplify ? new MatrixCellPresentationRecord[0] : item.SpreadsheetCells);
                    break;
                case FormattedTextId:
                    Record.WriteArray(writer, item.Simplify ? new FormattedTextRecord[0] : item.FormattedText);
                    break;
                case ImagesId:
                    // Images pass true as the extra argument, whereas Borders and hidden cells
                    // pass false; the read side takes no such argument.
                    Record.WriteArray(writer, item.Images, true);
                    break;
                case LinesId:
                    Record.WriteArray(writer, item.Lines);
                    break;
                case RowPageBreaksId:
                    Record.WriteArray(writer, item.RowPageBreaks);
                    break;
                case ColPageBreaksId:
                    Record.WriteArray(writer, item.ColPageBreaks);
                    break;
                case PrintTheseRowsId:
                    // This write is paired with ReadMatrixPos below.
                    writer.Write(item.PrintTheseRows);
                    break;
                case BordersId:
                    // Borders are also emptied when Simplify is set.
                    Record.WriteArray(writer,
                        item.Simplify ? new BorderRecord[0] : item.Borders, false);
                    break;
                case CenterAcrossCellsId:
                    // Center-across ranges use the same per-element delegate as merged ranges and
                    // are emptied under Simplify in the same way.
                    Record.WriteArray(writer,
                        item.Simplify ? new MatrixRange[0]
                            : item.CenterAcrossRanges,
                        (w, i) => { w.Write(i); });
                    break;
                case HiddenCellPositionsId:
                    // The item's hidden cell positions are written whether or not Simplify is set.
                    Record.WriteArray(writer, item.HiddenCellPositions, false);
                    break;

                default:
                    throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}",
                        typeInfo.Id, typeHeader.TypeId));
                }
            }
        }

        #endregion write

        #region read

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, System.Collections.Generic.IEnumerable<RecordFieldInfoAttribute> fields, ref SheetPresentationRecord item)
        {
            // Loaded is set before any field is read, so it stays true even when the field list is
            // empty or a read throws partway.
            item.Loaded = true;
            foreach (var field in fields)
            {
                var fieldId = field.Id;
                switch (fieldId)
                {
                case IndexId:
                    item.Index = reader.Read7BitEncodedInt();
                    break;
                case NameId:
                    item.Name = reader.ReadString();
                    break;
                    
                case HeightId:
                    item.Height = reader.ReadDimension();
                    break;
                case WidthId:
                    item.Width = reader.ReadDimension();
                    break;

                case TabOrderId:
                    item.TabOrder = (TabOrder)reader.Read7BitEncodedInt();
                    break;
                case SheetLimitId:
                    item.SheetLimit = reader.ReadMatrixRange();
                    break;
                case MergedRangesId:
                    // Each element is one ReadMatrixRange call, mirroring the delegate used on
                    // write.
                    item.MergedRanges = Record.ReadArray(reader, r => reader.ReadMatrixRange());
                    break;

                case ExpandableSectionsId:
                    // Element types named here must match what WriteType stored for the same id; a
                    // mismatch can misalign every later field in the list.
                    item.ExpandableSections = Record.ReadArray<SheetSectionRecord>(reader);
                    break;
                case RowFormatSpansId:
                    item.RowFormatSpans = Record.ReadArray<RowFormatRecord>(reader);
                    break;
                case ColFormatSpansId:
                    item.ColFormatSpans = Record.ReadArray<ColFormatRecord>(reader);
                    break;
                case PrintAreasId:
                    item.PrintAreas = Record.ReadArray<SheetPrintAreaRecord>(reader);
                    break;
                case RowColVisibilityId:
                    item.RowColVisibility = Record.ReadArray<RowColVisibilityRecord>(reader);
                    break;
                case SpreadsheetCellsId:
                    item.SpreadsheetCells = Record.ReadArray<MatrixCellPresentationRecord>(reader);
                    break;
                case FormattedTextId:
                    item.FormattedText = Record.ReadArray<FormattedTextRecord>(reader);
                    break;
                case ImagesId:
                    item.Images = Record.ReadArray<IImageGraphicRecord>(reader);
                    break;
                case LinesId:
                    item.Lines = Record.ReadArray<LineGraphicRecord>(reader);
                    break;
                case RowPageBreaksId:		 
                    item.RowPageBreaks = Record.ReadArray<RowPageBreakRecord>(reader);
                    break;
                case ColPageBreaksId:		 
                    item.ColPageBreaks = Record.ReadArray<ColPageBreakRecord>(reader);
                    break;
                case PrintTheseRowsId:
                    // This read is paired with the writer overload used for PrintTheseRows in
                    // WriteType.
                    item.PrintTheseRows = reader.ReadMatrixPos();
                    break;

                case BordersId:
                    // Borders written under Simplify come back as an empty array, not null.
                    item.Borders = Record.ReadArray<BorderRecord>(reader);
                    break;
                case CenterAcrossCellsId:
                    // The read mirrors the merged ranges: each element is read with
                    // ReadMatrixRange, and the result is empty whenever Simplify was set on write.
                    item.CenterAcrossRanges = Record.ReadArray(reader, r => reader.ReadMatrixRange());
                    break;
                // Reads back the hidden cell positions that WriteType stored at this slot.
                case HiddenCellPositionsId:
                    item.HiddenCellPositions = Record.ReadArray<HiddenCellPositionsRecord>(reader);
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
