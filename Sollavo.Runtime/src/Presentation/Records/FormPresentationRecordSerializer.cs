using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using System.Xml;

namespace Sollavo.Runtime.Presentation.Records
{
	public class FormPresentationRecordSerializer : RecordSerializerBaseByCtor<FormPresentationRecord>
	{

        #region Field IDs
        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's signature value
        /// </summary>
        public const int SignatureId = 1;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's name or title value
        /// </summary>
        public const int NameId = 2;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's default cell format id value
        /// </summary>
        public const int DefaultCellFormatId = 3;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's default value format id value
        /// </summary>
        public const int DefaultValueFormatId = 4;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's default text format id value
        /// </summary>
        public const int DefaultTextFormatId = 5;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's default column width value
        /// </summary>
        public const int DefaultColWidthId = 6;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's default row height value
        /// </summary>
        public const int DefaultRowHeightId = 7;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's sheets array value
        /// </summary>
        public const int SheetsId = 8;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's cell borders array value
        /// </summary>
        public const int BordersId = 9;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's cell formats array value
        /// </summary>
        public const int CellFormatsId = 10;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's value formats array value
        /// </summary>
        public const int ValueFormatsId = 11;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's text formats array value
        /// </summary>
        public const int TextFormatsId = 12;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's format tuples array value
        /// </summary>
        public const int FormatTuplesId = 13;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's watermarks array value
        /// </summary>
        public const int WatermarksId = 14;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's DropTableRecords array value
        /// </summary>
        public const int DropTablesId = 15;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's uniform id array value
        /// </summary>
        public const int UniformIdsId = 16;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's value indicating when the form was converted
        /// </summary>
        public const int ConvertedOnId = 17;

        /// <summary>
        /// ID (sequence number for the last field read without a format) for the FormPresentationRecord's value indicating the version of the record that was used when converting the spreadsheet
        /// </summary>
        public const int RecordVersionId = 18;

        /// <summary>
        /// ID for the FormPresentationRecord's ConvertedByMachine property
        /// </summary>
        public const int ConvertedByMachineId = 19;

        /// <summary>
        /// ID for the FormPresentationRecord's ConvertedByUser property
        /// </summary>
        public const int ConvertedByUserId = 20;

        /// <summary>
        /// ID for the FormPresentationRecord's change history property
        /// </summary>
        public const int ChangeHistoryId = 21;

        /// <summary>
        /// ID for the FormPresentationRecord's converter version property
        /// </summary>
        public const int ConverterVersionId = 22;
        #endregion

        /// <summary>
        /// Fields are written in the order given by the field list, not the order of the cases
        /// below. When the OptimizeMatrixCellPresentationRecords setting is "TRUE", the record is
        /// filtered and consolidated in place before writing, so the caller's item is changed as
        /// well as the output.
        /// </summary>
        protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, FormPresentationRecord item)
        {
            if (ConfigurationManager.AppSettings.AllKeys.Contains("OptimizeMatrixCellPresentationRecords")
                    && ConfigurationManager.AppSettings["OptimizeMatrixCellPresentationRecords"].EqualsIgnoreCase("TRUE"))
            {
                // Passing false for runtime means sheets that are not loaded are still processed,
                // and hidden sheets are never cleared during a write.
                FilterCellRecords(ref item, false);
            }

            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case FormPresentationRecordSerializer.SignatureId:
                        writer.Write(FormPresentationRecord.VersionFormatSignatureBytes);
                        break;

                    case NameId:
                        // A null name is written as an empty string. A read therefore gives back
                        // an empty string, not null.
                        writer.Write(string.IsNullOrEmpty(item.Name) ? string.Empty : item.Name);
                        break;

                    case DefaultCellFormatId:
                        writer.Write7BitEncodedInt(item.DefaultCellFormat);
                        break;

                    case DefaultValueFormatId:
                        writer.Write7BitEncodedInt(item.DefaultValueFormat);
                        break;

                    case DefaultTextFormatId:
                        writer.Write7BitEncodedInt(item.DefaultTextFormat);
                        break;

                    case DefaultColWidthId:
                        writer.Write(item.DefaultColWidth);
                        break;

                    case DefaultRowHeightId:
                        writer.Write(item.DefaultRowHeight);
                        break;

                    case SheetsId:
                        // Before type version 3 the sheets are written as they stand. From version
                        // 3 on, the Simplify flag may be pushed onto every sheet for the duration
                        // of the write.
                        if (typeHeader.TypeVersion < 3)
                        {
                            Record.WriteArray(writer, item.Sheets, false);
                        }
                        else
                        {
                            // Simplify is copied onto each sheet only while the array is written.
                            if (item.Simplify)
                            {
                                for (int i = item.Sheets.GetLowerBound(0); i <= item.Sheets.GetUpperBound(0); i++)
                                {
                                    item.Sheets[i].Simplify = true;
                                }
                            }
                            // The second loop below always clears Simplify afterwards, even on
                            // sheets where it was already true before this call.
                            Record.WriteArray(writer, item.Sheets, false);
                            // set back to false so it is not saved
                            for (int i = item.Sheets.GetLowerBound(0); i <= item.Sheets.GetUpperBound(0); i++)
                            {
                                item.Sheets[i].Simplify = false;
                            }
                        }
                        break;

                    case BordersId:
                        Record.WriteArray(writer, item.Borders, false);
                        break;

                    case CellFormatsId:
                        Record.WriteArray(writer, item.CellFormats, false);
                        break;

                    case ValueFormatsId:
                        Record.WriteArray(writer, item.ValueFormats, false);
                        break;

                    case TextFormatsId:
                        Record.WriteArray(writer, item.TextFormats, false);
                        break;

                    case FormatTuplesId:
                        Record.WriteArray(writer, item.FormatTuples, false);
                        break;

                    case WatermarksId:
                        Record.WriteArray(writer, item.Watermarks, false);
                        break;

                    case DropTablesId:
                        Record.WriteArray(writer, item.DropTables, false);
                        break;

                    case UniformIdsId:
                        Record.WriteByteArray(writer, item.UniformIds);
                        break;

                    case ConvertedOnId:
                        // ToBinary keeps the DateTimeKind, and for local times the offset, so
                        // ReadType rebuilds the same value with FromBinary.
                        writer.Write(item.ConvertedOn.ToBinary());
                        break;

                    case RecordVersionId:
                        writer.Write7BitEncodedInt(item.RecordVersion);
                        break;

                    case ConvertedByMachineId:
                        writer.Write(string.IsNullOrEmpty(item.ConvertedByMachine) ? string.Empty : item.ConvertedByMachine);
                        break;

                    case ConvertedByUserId:
                        writer.Write(string.IsNullOrEmpty(item.ConvertedByUser) ? string.Empty : item.ConvertedByUser);
                        break;

                    case ChangeHistoryId:
                        writer.Write(string.IsNullOrEmpty(item.ChangeHistory) ? string.Empty : item.ChangeHistory);
                        break;

                    case ConverterVersionId:
                        writer.Write7BitEncodedInt(item.ConverterVersion);
                        break;

                    default:
                        // Any field id without a case here stops the write, so a new field id
                        // needs a case in both WriteType and ReadType.
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));

                }
            }
        }

        protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref FormPresentationRecord item)
        {
            foreach (var field in fields)
            {
                switch (field.Id)
                {
                    case SignatureId:
                        // The signature must come first in the field order to be useful. A
                        // mismatch ends the read before any later field is read.
                        if (!Record.HasSignature(reader, FormPresentationRecord.VersionFormatSignatureBytes, false))
                        {
                            throw new VersionedRecordException("An attempt was made to read FormPresentationRecord data where the required format signature was not found.");
                        }
                        break;

                    case NameId:
                        item.Name = reader.ReadString();
                        break;

                    case DefaultCellFormatId:
                        item.DefaultCellFormat = reader.Read7BitEncodedInt();
                        break;

                    case DefaultValueFormatId:
                        item.DefaultValueFormat = reader.Read7BitEncodedInt();
                        break;

                    case DefaultTextFormatId:
                        item.DefaultTextFormat = reader.Read7BitEncodedInt();
                        break;

                    case DefaultColWidthId:
                        // The dimensions are read back with ReadDimension. It must consume exactly
                        // what writer.Write wrote for DefaultColWidth and DefaultRowHeight.
                        item.DefaultColWidth = reader.ReadDimension();
                        break;

                    case DefaultRowHeightId:
                        item.DefaultRowHeight = reader.ReadDimension();
                        break;

                    case SheetsId:
                        item.Sheets = Record.ReadArray<SheetPresentationRecord>(reader);
                        break;

                    case BordersId:
                        item.Borders = Record.ReadArray<CellBorderRecord>(reader);
                        break;

                    case CellFormatsId:
                        item.CellFormats = Record.ReadArray<CellFormatRecord>(reader);
                        break;

                    case ValueFormatsId:
                        item.ValueFormats = Record.ReadArray<ValueFormatRecord>(reader);
                        break;

                    case TextFormatsId:
                        item.TextFormats = Record.ReadArray<TextFormatRecord>(reader);
                        break;

                    case FormatTuplesId:
                        item.FormatTuples = Record.ReadArray<FormatTupleRecord>(reader);
                        break;

                    case WatermarksId:
                        item.Watermarks = Record.ReadArray<WatermarkRecord>(reader);
                        break;

                    case DropTablesId:
                        item.DropTables = Record.ReadArray<DropTableRecord>(reader);
                        break;

                    case UniformIdsId:
                        item.UniformIds = Record.ReadByteArray(reader);
                        break;

                    case ConvertedOnId:
                        var convertOn = reader.ReadInt64();
                        // The ToBinary values of MinValue and MaxValue set the bounds of the
                        // check. The MinValue set inside it is replaced straight away by the
                        // FromBinary result below.
                        if ( convertOn < DateTime.MinValue.ToBinary() || convertOn > DateTime.MaxValue.ToBinary() )
                        {
                            item.ConvertedOn = DateTime.MinValue;
                        }
                        // must throw when invalid -- do not log
                        item.ConvertedOn = DateTime.FromBinary(convertOn);
                        break;

                    case RecordVersionId:
                        item.RecordVersion = reader.Read7BitEncodedInt();
                        break;

                    case ConvertedByMachineId:
                        item.ConvertedByMachine = reader.ReadString();
                        break;

                    case ConvertedByUserId:
                        item.ConvertedByUser = reader.ReadString();
                        break;

                    case ChangeHistoryId:
                        item.ChangeHistory = reader.ReadString();
                        break;

                    case ConverterVersionId:
                        item.ConverterVersion = reader.Read7BitEncodedInt();
                        break;

                    default:
                        throw new VersionedRecordException(string.Format("Unexpected field id {0} for TypeId {1}", field.Id, typeHeader.TypeId));
                }
            }

            // Filtering runs only after every field has been read, because it needs the sheets,
            // cell formats and borders together. Passing true for runtime skips unloaded sheets
            // and may clear hidden sheets.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("OptimizeMatrixCellPresentationRecords")
                && ConfigurationManager.AppSettings["OptimizeMatrixCellPresentationRecords"].EqualsIgnoreCase("TRUE"))
            {
                FilterCellRecords(ref item, true);
            }

            // When the DumpMatrixCellPresentationRecordData setting is "TRUE", each sheet's
            // remaining cells are written to their own XML file after any filtering. The dump
            // therefore shows only the cells that were kept.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DumpMatrixCellPresentationRecordData")
                    && ConfigurationManager.AppSettings["DumpMatrixCellPresentationRecordData"].EqualsIgnoreCase("TRUE"))
            {
                // The dump builds a new cache context from the item, so format and border lookups
                // see the arrays after filtering.
                FormPresenationRecordCacheContext context = new FormPresenationRecordCacheContext(item);

                for (int i = item.Sheets.GetLowerBound(0); i <= item.Sheets.GetUpperBound(0); i++)
                {
                    SheetPresentationRecord sheetRecord = item.Sheets[i];

                    XmlTextWriter writer = InitializeTextWriter(ref item, ref sheetRecord);

                    foreach (MatrixCellPresentationRecord cell in sheetRecord.SpreadsheetCells)
                    {

                        WriteMcprData(writer, cell, sheetRecord.Name, context);
                    }

                    EndTextWriter(writer);
                }
            }
        }

        /// <summary>
        /// This writes one Record element per cell. Any exception while writing attributes is
        /// swallowed, so the element is still closed and the XML stays well-formed, but it may hold
        /// only some of its attributes.
        /// </summary>
        private static void WriteMcprData(XmlTextWriter writer, MatrixCellPresentationRecord mcpr, string sheet, FormPresenationRecordCacheContext context)
        {

            writer.WriteStartElement("Record");

            try
            {
                writer.WriteAttributeString("Sheet", sheet);
                writer.WriteAttributeString("CellPosition", mcpr.CellPosition.ToString());
                // The context must be set on the cell before anything that resolves through it.
                // FormatTuple and the values after it may depend on it.
                mcpr.Context = context;
                writer.WriteAttributeString("FormattedTextId", mcpr.FormattedTextId.ToString());
                writer.WriteAttributeString("FormatId", mcpr.FormatTuple.ToString());
                writer.WriteAttributeString("LockState", mcpr.LockState.ToString());
                writer.WriteAttributeString("PresentationGroupId", mcpr.PresentationGroupId.ToString());
                writer.WriteAttributeString("PresentationTypeHint", mcpr.PresentationTypeHint.ToString());
                writer.WriteAttributeString("IsMerged", mcpr.IsMerged.ToString());
                writer.WriteAttributeString("IsMergedHead", mcpr.IsMergedHead.ToString());
                writer.WriteAttributeString("MergedRange", mcpr.MergedRange.ToString());
                writer.WriteAttributeString("BindingId", mcpr.BindingId.ToString());
                writer.WriteAttributeString("IsBound", (mcpr.BoundCellId != null).ToString());
                writer.WriteAttributeString("TabOrder", mcpr.TabOrder.ToString());

                // The border properties of the cell format resolve through BorderCache. That is
                // why the cache is attached before the LeftBorder and the other border properties
                // are read.
                CellFormatRecord cellFormat = context.GetCellFormatRecord(mcpr.FormatTuple, true);
                cellFormat.BorderCache = context;
                writer.WriteAttributeString("HAlign", cellFormat.HorizontalAlignment.ToString());
                writer.WriteAttributeString("VAlign", cellFormat.VerticalAlignment.ToString());
                writer.WriteAttributeString("OCRAlign", cellFormat.OcrAlignment.ToString());
                writer.WriteAttributeString("BG", cellFormat.PatternBackgroundColor.ToString());
                writer.WriteAttributeString("FG", cellFormat.PatternForegroundColor.ToString());
                writer.WriteAttributeString("Pattern", cellFormat.PatternStyle.ToString());

                writer.WriteAttributeString("LeftBorderId", cellFormat.LeftBorderId.ToString());
                // Border id 0 is treated here as "no border", so its style and colour are not
                // looked up or written.
                if (cellFormat.LeftBorderId != 0)
                {
                    ICellBorder border = cellFormat.LeftBorder;
                    writer.WriteAttributeString("LeftBorderStyle", border.Style.ToString());
                    writer.WriteAttributeString("LeftBorderColor", border.Color.ToString());
                }

                writer.WriteAttributeString("TopBorderId", cellFormat.TopBorderId.ToString());
                if (cellFormat.TopBorderId != 0)
                {
                    ICellBorder border = cellFormat.TopBorder;
                    writer.WriteAttributeString("TopBorderStyle", border.Style.ToString());
                    writer.WriteAttributeString("TopBorderColor", border.Color.ToString());
                }

                writer.WriteAttributeString("RightBorderId", cellFormat.RightBorderId.ToString());
                if (cellFormat.RightBorderId != 0)
                {
                    ICellBorder border = cellFormat.RightBorder;
                    writer.WriteAttributeString("RightBorderStyle", border.Style.ToString());
                    writer.WriteAttributeString("RightBorderColor", border.Color.ToString());
                }

                writer.WriteAttributeString("BottomBorderId", cellFormat.BottomBorderId.ToString());
                if (cellFormat.BottomBorderId != 0)
                {
                    ICellBorder border = cellFormat.BottomBorder;
                    writer.WriteAttributeString("BottomBorderStyle", border.Style.ToString());
                    writer.WriteAttributeString("BottomBorderColor", border.Color.ToString());
                }
            }
            catch (Exception)
            { } 

            // This element is closed outside the try block, so a failure partway through one cell
            // does not leave the element open.
            writer.WriteEndElement();
        }

        /// <summary>
        /// The file name is built from the form name and the sheet name, so two sheets with the
        /// same name in one form write to the same file, and the second overwrites the first.
        /// </summary>
        private static XmlTextWriter InitializeTextWriter(ref FormPresentationRecord item, ref SheetPresentationRecord sheet)
        {
            var writer = new XmlTextWriter(@"C:\" + item.Name + "-" + sheet.Name + "-MCPRs.xml", Encoding.Default);
            writer.WriteStartDocument();
            writer.WriteStartElement("Records");

            return writer;
        }

        /// <summary>
        /// Closing both elements before Close completes the document, and Close releases the file
        /// handle for each sheet.
        /// </summary>
        private static void EndTextWriter(XmlTextWriter writer)
        {
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();
        }

        /// <summary>
        /// For rows and columns with no page breaks, borders for each cell will be consolidated so borders aren't multiplied for cells next to
        /// each other with the same presentation.
        /// </summary>
        /// <param name="formRecord">The form presentation record to check for consolidation.</param>
        /// <param name="sheetIndex">The sheet index to consolidate</param>
        /// <param name="context">The cache context to use to look up borders and formats by id</param>
        static void ConsolidateBordersAndCars(ref FormPresentationRecord formRecord, int sheetIndex, FormPresenationRecordCacheContext context)
        {
            List<BorderRecord> borders = new List<BorderRecord>();
            List<MatrixRange> cars = new List<MatrixRange>();

            SheetPresentationRecord record = formRecord.Sheets[sheetIndex];

            int firstCellIndex = record.SpreadsheetCells.GetLowerBound(0);
            int lastCellIndex = record.SpreadsheetCells.GetUpperBound(0);

            List<int> rowBreaks = record.RowPageBreaks.Select(r => r.Row).ToList();
            List<int> colBreaks = record.ColPageBreaks.Select(r => r.Col).ToList();

            foreach (SheetPrintAreaRecord printArea in record.PrintAreas)
            {
                SheetPrintAreaRecord pa = printArea;
                // A print area marks its first row and the row after its last as breaks. For
                // example, an area covering rows 2 to 5 adds breaks at rows 2 and 6.
                rowBreaks.Add(pa.PrintArea.Cell1.Row);
                rowBreaks.Add(pa.PrintArea.Cell2.Row + 1);

                colBreaks.Add(pa.PrintArea.Cell1.Column);
                colBreaks.Add(pa.PrintArea.Cell2.Column + 1);
            }

            for (int i = firstCellIndex; i <= lastCellIndex; i++)
            {
                MatrixCellPresentationRecord cell = formRecord.Sheets[sheetIndex].SpreadsheetCells[i];
                CellFormatRecord cf = context.GetCellFormatRecord(cell.FormatTuple, true);

                // Only the top-left corner of the cell's merged range is checked against the break
                // lists.
                bool isRowPageBreak = rowBreaks.Contains(cell.MergedRange.Row1);
                bool isColPageBreak = colBreaks.Contains(cell.MergedRange.Column1);

                AddToCars(cell, cf, ref cars, isColPageBreak);
                AddToTopBorders(cf, ref borders, cell.MergedRange, isColPageBreak);
                AddToLeftBorders(cf, ref borders, cell.MergedRange, isRowPageBreak);
                AddToBottomBorders(cf, ref borders, cell.MergedRange, isColPageBreak);
                AddToRightBorders(cf, ref borders, cell.MergedRange, isRowPageBreak);
            }

            // The sheet's borders and centred ranges are replaced wholesale, not merged with what
            // was there before.
            formRecord.Sheets[sheetIndex].Borders = borders.ToArray();
            formRecord.Sheets[sheetIndex].CenterAcrossRanges = cars.ToArray();
        }

        /// <summary>
        /// This extends a right border straight down. A match ends on the row just above this cell
        /// and sits at the same right column with the same border id, so its range grows to this
        /// cell's last row. For example, a match covering rows 3 to 4 at column 7, joined by a cell
        /// on row 5, becomes rows 3 to 5 at column 7.
        /// </summary>
        static void AddToRightBorders(CellFormatRecord cf, ref List<BorderRecord> borders, MatrixRange position, bool isRowPageBreak)
        {
            // skip borders of type none
            if (cf.RightBorder.Style == CellBorderStyle.None)
                return;

            IEnumerable<BorderRecord> borderMatches = from b in borders
                                                      where
                                                        b.Right
                                                        && b.Range.Cell2.Row == position.Cell1.Row - 1
                                                        && b.Range.Cell2.Column == position.Cell2.Column
                                                        && b.BorderId == cf.RightBorderId
                                                      select b;

            if (!isRowPageBreak && borderMatches.Any())
            {
                // we don't care about doing the search more than once, we just don't want to insert cells more than once
                BorderRecord match = borderMatches.First();
                // The match is removed and added again so the list holds it only once after its
                // range is widened.
                borders.Remove(match);
                match.Range = new MatrixRange(match.Range.Row1, position.Column2, position.Row2, position.Column2);
                borders.Add(match);
            }
            else
            {
                borders.Add(new BorderRecord()
                {
                    Range = new MatrixRange(position.Row1, position.Column2, position.Row2, position.Column2),
                    Right = true,
                    BorderId = cf.RightBorderId
                });
            }
        }

        /// <summary>
        /// This works like AddToRightBorders, but on the left column of the cell.
        /// </summary>
        static void AddToLeftBorders(CellFormatRecord cf, ref List<BorderRecord> borders, MatrixRange position, bool isRowPageBreak)
        {
            // skip borders of type none
            if (cf.LeftBorder.Style == CellBorderStyle.None)
                return;

            IEnumerable<BorderRecord> borderMatches = from b in borders
                                                      where
                                                        b.Left
                                                        && b.Range.Cell2.Row == position.Cell1.Row - 1
                                                        && b.Range.Cell1.Column == position.Cell1.Column
                                                        && b.BorderId == cf.LeftBorderId
                                                      select b;

            if (!isRowPageBreak && borderMatches.Any())
            {
                // we don't care about doing the search more than once, we just don't want to insert cells more than once
                BorderRecord match = borderMatches.First();
                borders.Remove(match);
                match.Range = new MatrixRange(match.Range.Row1, position.Column1, position.Row2, position.Column1);
                borders.Add(match);
            }
            else
            {
                borders.Add(new BorderRecord()
                {
                    Range = new MatrixRange(position.Row1, position.Column1, position.Row2, position.Column1),
                    Left = true,
                    BorderId = cf.LeftBorderId
                });
            }

        }

        /// <summary>
        /// This extends a bottom border to the right. A match ends on the column just left of this
        /// cell, on the same bottom row, with the same border id. Its range grows to this cell's
        /// last column.
        /// </summary>
        static void AddToBottomBorders(CellFormatRecord cf, ref List<BorderRecord> borders, MatrixRange position, bool isColPageBreak)
        {
            // skip borders of type none
            if (cf.BottomBorder.Style == CellBorderStyle.None)
                return;

            IEnumerable<BorderRecord> borderMatches = from b in borders
                                                      where
                                                        b.Bottom
                                                        && b.Range.Cell2.Row == position.Cell2.Row
                                                        && b.Range.Cell2.Column == position.Cell1.Column - 1
                                                        && b.BorderId == cf.BottomBorderId
                                                      select b;

            if (!isColPageBreak && borderMatches.Any())
            {
                // we don't care about doing the search more than once, we just don't want to insert cells more than once
                BorderRecord match = borderMatches.First();
                borders.Remove(match);
                match.Range = new MatrixRange(position.Row2, match.Range.Column1, position.Row2, position.Column2);
                borders.Add(match);
            }
            else
            {
                borders.Add(new BorderRecord()
                {
                    Range = new MatrixRange(position.Row2, position.Column1, position.Row2, position.Column2),
                    Bottom = true,
                    BorderId = cf.BottomBorderId
                });
            }
        }

        /// <summary>
        /// This extends a top border to the right. A match ends on the column just left of this
        /// cell, on the same top row, with the same border id.
        /// </summary>
        static void AddToTopBorders(CellFormatRecord cf, ref List<BorderRecord> borders, MatrixRange position, bool isColPageBreak)
        {
            // skip borders of type none
            if (cf.TopBorder.Style == CellBorderStyle.None)
                return;

            IEnumerable<BorderRecord> borderMatches = from b in borders
                                                      where
                                                        b.Top
                                                        && b.Range.Cell1.Row == position.Cell1.Row
                                                        && b.Range.Cell2.Column == position.Cell1.Column - 1
                                                        && b.BorderId == cf.TopBorderId
                                                      select b;

            if (!isColPageBreak && borderMatches.Any())
            {
                // we don't care about doing the search more than once, we just don't want to insert cells more than once
                BorderRecord match = borderMatches.First();
                borders.Remove(match);
                match.Range = new MatrixRange(position.Row1, match.Range.Column1, position.Row1, position.Column2);
                borders.Add(match);
            }
            else
            {
                borders.Add(new BorderRecord()
                {
                    Range = new MatrixRange(position.Row1, position.Column1, position.Row1, position.Column2),
                    Top = true,
                    BorderId = cf.TopBorderId
                });
            }
        }

        /// <summary>
        /// This builds the centre-across ranges along a row. Only an unlocked cell with no text
        /// extends the range ending in the column just to its left. Any other centre-across cell,
        /// or one at a column break, starts a new single-cell range. Merged cells are never added.
        /// </summary>
        static void AddToCars(MatrixCellPresentationRecord c, ICellFormat cf, ref List<MatrixRange> cars, bool isColPageBreak)
        {
            if (cf.HorizontalAlignment != HorizontalAlignment.CenterAcrossCells)
                return;

            if (c.IsMerged)
                return;

            if (c.LockState == CellPresentationLockState.Normal
                && c.FormattedTextId == -1)
            {
                IEnumerable<MatrixRange> carMatches = from r in cars
                                                      where
                                                        r.Row1 == c.CellPosition.Row
                                                        && r.Column2 == c.CellPosition.Column - 1
                                                      select r;

                if (!isColPageBreak && carMatches.Any())
                {
                    // we don't care about doing the search more than once, we just don't want to insert cells more than once
                    MatrixRange match = carMatches.First();
                    cars.Remove(match);
                    // The new range keeps the start of the match and ends at this cell. For
                    // example, a range from column 2 to 4, joined by a cell in column 5, becomes
                    // column 2 to 5.
                    MatrixRange updated = new MatrixRange(match.Cell1, c.CellPosition);
                    cars.Add(updated);
                    return;
                }
            }

            cars.Add(new MatrixRange(c.CellPosition, c.CellPosition));
        }

        static bool IsHiddenCalculationSheet(string sheetName)
        {
            switch (sheetName)
            {
                case "CalcSheet":
                    return true;
                case "Calculations":
                    return true;
                case "Presentation Calculations":
                    return true;
                default:
                    if (sheetName.StartsWithIgnoreCase("Hidden EF") || sheetName.StartsWithIgnoreCase("HiddenEF"))
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// This is the test FilterCellRecords uses to clear hidden sheets. Any name containing
        /// "Hidden" counts, except the two named exceptions. IsHiddenCalculationSheet uses
        /// narrower, prefix-only rules.
        /// </summary>
        static bool IsAlwaysHiddenSheet(string sheetName)
        {
            switch (sheetName)
            {
                case "CalcSheet":
                    return true;
                case "Calculations":
                    return true;
                case "Presentation Calculations":
                    return true;
                default:
                    if (sheetName.ContainsIgnoreCase("Hidden") && !sheetName.ContainsIgnoreCase("Hidden Array Detail") && !sheetName.ContainsIgnoreCase("Hidden NG Formats"))
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// A cell is empty here when nothing about its position or content matters and its fill is
        /// plain solid white on black. Borders and centre-across are not checked, because by this
        /// point they are kept in the sheet's consolidated border and range lists. The result for
        /// each FormatTuple is cached in the two lists the caller passes in, so each format is only
        /// judged once.
        /// </summary>
        static bool IsEmptyConsolidated(FormPresenationRecordCacheContext context, SheetPresentationRecord record, MatrixCellPresentationRecord cell, ref List<int> emptyFormats, ref List<int> nonEmptyFormats)
        {
            // this is the primary performance improvement in this mode
            if (nonEmptyFormats.Contains(cell.FormatTuple))
            {
                return false;
            }

            /*
             *  All of these checks must be done outside of the format comparisons so we can consolidate the ones that fail.
            */

            // text does not affect presentation, but the cell after it ("benefits") from it if the cell has no value, and the text is long
            // therefore we should consolidate behind cells with text
            if (cell.FormattedTextId != -1)
            {
                return false;
            }

            // has value and thus must be shown
            if (cell.BindingId != -1)
            {
                return false;
            }

            // hints are overrides to data that aren't from excel, and may trigger visual changes beyond excel's grasp (for instance making an item required)
            if (cell.PresentationTypeHint != CellPresentationType.Standard)
            {
                return false;
            }

            // merged cells can affect columns significant to calculations, and can also override formats
            if (cell.IsMerged)
            {
                return false;
            }

            // locked cells can be looked at as having hints, etc, even when they LOOK empty
            if (cell.LockState != CellPresentationLockState.Normal)
            {
                return false;
            }

            /*
             *  Format comparison checks are last because if the check fails, we need to consolidate behind the cell instead of inserting it
            */
            if (!emptyFormats.Contains(cell.FormatTuple))
            {
                bool isEmpty = true;

                // The position passed in with the format tuple shows that the format may depend on
                // the sheet and cell as well as on the tuple. The cached result is still used for
                // every cell that has the same tuple.
                ICellFormat format = context.GetItem(cell.FormatTuple, new Tuple<int, MatrixPos>(record.Index, cell.CellPosition));

                if (format.PatternBackgroundColor != Color.White)
                {
                    isEmpty = false;
                }

                if (isEmpty && format.PatternForegroundColor != Color.Black)
                {
                    // for some reason, the runtime will not display empty cells as empty if they have a filled background color (going *and* coming from excel sheets), yet if they have
                    // an autocolor from Excel as a foreground color with an empty background color, the output is consistent and cells are displayed as empty, so we'll check
                    // these values to determine whether or not to cache... simple as that.
                    isEmpty = false;
                }

                if (isEmpty && format.PatternStyle != CellPatternStyle.Solid)
                {
                    isEmpty = false;
                }

                if (isEmpty)
                {
                    // the cell will be consolidated as empty so it doesn't affect performance
                    emptyFormats.Add(cell.FormatTuple);
                }
                else
                {
                    // the cell will be inserted, and we'll store it as non-empty so it can be found by the Context if the same format is requested
                    nonEmptyFormats.Add(cell.FormatTuple);
                }

                return isEmpty;
            }

            // The format is already known to be empty, and every cell-level check above has
            // passed.
            return true;
        }

        // builder borders (a new border type in 2013) need different logic from row/col borders
        static bool IsEmptyNonConsolidated(FormPresenationRecordCacheContext context, SheetPresentationRecord record, MatrixCellPresentationRecord cell, ref List<int> emptyFormats, ref List<int> nonEmptyFormats)
        {
            // this is the primary performance improvement in this mode
            if (nonEmptyFormats.Contains(cell.FormatTuple))
            {
                return false;
            }

            /*
             *  All of these checks must be done outside of the format comparisons so we can consolidate the ones that fail.
            */

            // text does not affect presentation, but the cell after it ("benefits") from it if the cell has no value, and the text is long
            // therefore we should consolidate behind cells with text
            if (cell.FormattedTextId != -1)
            {
                return false;
            }

            // has value and thus must be shown
            if (cell.BindingId != -1)
            {
                return false;
            }

            // hints are overrides to data that aren't from excel, and may trigger visual changes beyond excel's grasp (for instance making an item required)
            if (cell.PresentationTypeHint != CellPresentationType.Standard)
            {
                return false;
            }

            // merged cells can affect columns significant to calculations, and can also override formats
            if (cell.IsMerged)
            {
                return false;
            }

            // locked cells can be looked at as having hints, etc, even when they LOOK empty
            if (cell.LockState != CellPresentationLockState.Normal)
            {
                return false;
            }

            /*
             *  Format comparison checks are last because if the check fails, we need to consolidate behind the cell instead of inserting it
            */
            if (!emptyFormats.Contains(cell.FormatTuple))
            {
                bool isEmpty = true;

                ICellFormat format = context.GetItem(cell.FormatTuple, new Tuple<int, MatrixPos>(record.Index, cell.CellPosition));

                if (format.PatternBackgroundColor != Color.White)
                {
                    isEmpty = false;
                }

                if (isEmpty && format.PatternForegroundColor != Color.Black)
                {
                    // for some reason, the runtime will not display empty cells as empty if they have a filled background color (going *and* coming from excel sheets), yet if they have
                    // an autocolor from Excel as a foreground color with an empty background color, the output is consistent and cells are displayed as empty, so we'll check
                    // these values to determine whether or not to cache... simple as that.
                    isEmpty = false;
                }

                if (isEmpty && format.PatternStyle != CellPatternStyle.Solid)
                {
                    isEmpty = false;
                }

                if (isEmpty && format.LeftBorder.Style != CellBorderStyle.None)
                {
                    isEmpty = false;
                }

                if (isEmpty && format.TopBorder.Style != CellBorderStyle.None)
                {
                    isEmpty = false;
                }

                if (isEmpty && format.BottomBorder.Style != CellBorderStyle.None)
                {
                    isEmpty = false;
                }

                if (isEmpty && format.RightBorder.Style != CellBorderStyle.None)
                {
                    isEmpty = false;
                }

                if (isEmpty && format.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells)
                {
                    isEmpty = false;
                }

                if (isEmpty)
                {
                    // the cell will be consolidated as empty so it doesn't affect performance
                    emptyFormats.Add(cell.FormatTuple);
                }
                else
                {
                    // the cell will be inserted, and we'll store it as non-empty so it can be found by the Context if the same format is requested
                    nonEmptyFormats.Add(cell.FormatTuple);
                }

                return isEmpty;
            }

            return true;
        }

        /// <summary>
        /// Filters out cell presentation that are not needed (based on performance and lack of location-specific traits such as hints or a lack of
        /// any value/visual properties).
        /// </summary>
        /// <remarks>
        /// If this method is expanded on to handle other (such as complex) consolidation scenarios, it should be moved to a separate file access "Filter".
        /// </remarks>
        /// <param name="formRecord">The form record to examine and consolidate if possible</param>
        static void FilterCellRecords(ref FormPresentationRecord formRecord, bool runtime)
        {
            try
            {
                FormPresenationRecordCacheContext cache = new FormPresenationRecordCacheContext(formRecord);

                for (int i = 0; i < formRecord.CellFormats.Length; i++)
                {
                    // Every cell format has to resolve its borders through the same cache before
                    // any emptiness check reads a border style.
                    formRecord.CellFormats[i].BorderCache = cache;
                }

                List<int> emptyConsolidatedFormats = new List<int>();
                List<int> nonEmptyConsolidatedFormats = new List<int>();

                List<int> emptyFormats = new List<int>();
                List<int> nonEmptyFormats = new List<int>();

                for (int i = formRecord.Sheets.GetLowerBound(0); i <= formRecord.Sheets.GetUpperBound(0); i++)
                {
                    // Don't try to calculate on a placeholder image
                    SheetPresentationRecord record = formRecord.Sheets[i];

                    // When reading, sheets that are not loaded are skipped and left exactly as
                    // they are.
                    if (record.Loaded == false && runtime)
                        continue;

                    if (runtime && IsAlwaysHiddenSheet(record.Name) && !DevModeMetadata.IsDevModeEnabled(PreferenceRepository.Current))
                    {
                        // clear the sheet data that is entirely useless to the runtime
                        formRecord.Sheets[i].Borders = new BorderRecord[0];
                        formRecord.Sheets[i].CenterAcrossRanges = new MatrixRange[0];
                        formRecord.Sheets[i].ColFormatSpans = new ColFormatRecord[0];
                        formRecord.Sheets[i].ColPageBreaks = new ColPageBreakRecord[0];
                        formRecord.Sheets[i].ExpandableSections = new SheetSectionRecord[0];
                        formRecord.Sheets[i].FormattedText = new FormattedTextRecord[0];
                        formRecord.Sheets[i].HiddenCellPositions = new HiddenCellPositionsRecord[0];
                        formRecord.Sheets[i].Lines = new LineGraphicRecord[0];
                        formRecord.Sheets[i].MergedRanges = new MatrixRange[0];
                        formRecord.Sheets[i].PrintAreas = new SheetPrintAreaRecord[0];
                        formRecord.Sheets[i].RowColVisibility = new RowColVisibilityRecord[0];
                        formRecord.Sheets[i].RowFormatSpans = new RowFormatRecord[0];
                        formRecord.Sheets[i].RowPageBreaks = new RowPageBreakRecord[0];
                        formRecord.Sheets[i].SpreadsheetCells = new MatrixCellPresentationRecord[0];
                    }
                    else if (formRecord.Sheets[i].Borders != null && formRecord.Sheets[i].Borders.Any())
                    {
                        // consolidation not needed for borders
                    }
                    else if (formRecord.Sheets[i].CenterAcrossRanges != null && formRecord.Sheets[i].CenterAcrossRanges.Any())
                    {
                        // consolidation not needed for cars
                    }
                    else
                    {
                        List<MatrixCellPresentationRecord> cells = new List<MatrixCellPresentationRecord>();

                        // do not optimize sections that have "complex" formatting because we can not properly read the overrides

                        if ((record.ExpandableSections.Count() == 0) && !(record.RowPageBreaks.Any() || record.ColPageBreaks.Any() || record.PrintAreas.Where(pa => !pa.Options.HasFlag(PrintAreaOptions.FitPages)).Any()))
                        {
                            ConsolidateBordersAndCars(ref formRecord, i, cache);

                            // because the above consolidated borders and car's, we can only use the row/column consolidation rules
                            foreach (var mcpr in record.SpreadsheetCells)
                            {
                                // The cell at row 0, column 0 is always dropped in both branches.
                                if ((mcpr.CellPosition.Row == 0) && (mcpr.CellPosition.Column == 0))
                                {
                                    continue;
                                }

                                MatrixCellPresentationRecord cell = mcpr;

                                if (!IsEmptyConsolidated(cache, record, cell, ref emptyConsolidatedFormats, ref nonEmptyConsolidatedFormats))
                                {
                                    cells.Add(cell);
                                }
                            }
                        }
                        else
                        {
                            // perform more complex consolidation for page breaks and pages that contain builder borders
                            foreach (var mcpr in record.SpreadsheetCells)
                            {
                                if ((mcpr.CellPosition.Row == 0) && (mcpr.CellPosition.Column == 0))
                                {
                                    continue;
                                }

                                MatrixCellPresentationRecord cell = mcpr;

                                if (!IsEmptyNonConsolidated(cache, record, cell, ref emptyFormats, ref nonEmptyFormats))
                                {
                                    cells.Add(cell);
                                }
                            }

                        }

                        // replace the sheet record with the new items collection
                        formRecord.Sheets[i].SpreadsheetCells = cells.ToArray();
                    }
                }

            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new Exception("Error optimizing MatrixCellPresentationRecords", ex);
            }
        }



    }

}
