/*
 * Turns a form presentation into a FormPresentationRecord in which shared items are stored once in
 * tables and referred to by integer index. Convert first walks the whole presentation and fills
 * the instance's builders with sheets, bound ids, and cell, value and text formats. It then
 * serializes the id cache, gathers borders from the collected cell formats, and builds the nested
 * records. While the sheets are converted, further builders are filled with per-sheet formatted
 * text and format tuples. All this state lives in fields that only _formattedText ever clears, so
 * the order of steps inside Convert matters.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.IO;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sollavo.Runtime.Presentation.Records
{
    public class FormPresentationRecordConverter : IFormPresentationRecordConverter
    {
        /// <summary>
        /// The fields are never reset apart from _formattedText, so calling Convert a second time
        /// on the same instance would keep the sheets, ids and formats gathered by the first call.
        /// </summary>
        public FormPresentationRecord Convert(IFormPresentation presentation)
        {
            // This must run first: the id cache is written out right after it, and the Create
            // helpers later look ids up by index, so every bound id has to be in the cache before
            // anything is serialized.
            CollectData(presentation);

            var result = new FormPresentationRecord
            {
                Name = presentation.Name,
                ConvertedOn = DateTime.UtcNow,
                RecordVersion = 3,
                ConvertedByMachine = Environment.MachineName,
                ConvertedByUser = Environment.UserName,
                ConverterVersion = presentation.Metadata.HasValue(StandardRuntimeMetadata.ConverterVersion)
                    ? presentation.Metadata.GetValue(StandardRuntimeMetadata.ConverterVersion).AsInt32
                    : 0,
                ChangeHistory = string.Empty,
            };

            using (var stream = new MemoryStream())
            {
                var writer = new PackedBinaryVariantWriter(stream, false, null);
                // The cache is written once, after CollectData has filled it, so the stored id
                // order matches the indices that GetIndexOfUniformId returns during the rest of
                // the conversion.
                _idCache.WriteCache(writer.Writer);
                stream.Position = 0;
                result.UniformIds = stream.GetBytes();
            }

            // Runs after CollectData so that the borders of every gathered cell format are in
            // _borders before any records are built.
            ProcessCellFormats();

            result.DefaultCellFormat = _cellFormats.Add(presentation.DefaultCellFormat);
            result.DefaultValueFormat = _valueFormats.Add(presentation.DefaultValueFormat);
            result.DefaultTextFormat = _textFormats.Add(presentation.DefaultTextFormat);
            result.DefaultRowHeight = presentation.DefaultRowFormat.Height;
            result.DefaultColWidth = presentation.DefaultColFormat.Width;
            result.Watermarks = presentation.Watermarks.Select(CreateWatermarkRecord).ToArray();
            result.DropTables = presentation.DropTables.Select(CreateDropTableRecord).ToArray();
            result.TextFormats = _textFormats.ToArray(CreateTextFormatRecord);
            result.ValueFormats = _valueFormats.ToArray(CreateValueFormat);
            // CreateCellFormat adds the four borders of each format to _borders, so this line has
            // to come before _borders is turned into an array on the next line.
            result.CellFormats = _cellFormats.ToArray(CreateCellFormat);
            result.Borders = _borders.ToArray(CreateCellBorderRecord);
            result.Sheets = _sheets.Select(CreateSheetPresentation).ToArray();
            // This has to follow the sheet conversion, because only
            // CreateMatrixCellPresentationRecord adds entries to _formatTuples.
            result.FormatTuples = _formatTuples.ToArray();

            return result;
        }

        /// <summary>
        /// Null ids are dropped, so an unbound item adds nothing to the cache.
        /// </summary>
        private void AddUniformIdsToCache(IEnumerable<IUniformId> ids)
        {
            ids.WhereNotNull().ForEach(id => _idCache.Add(id));
        }

        private void CollectData(IFormPresentation presentation)
        {
            // Each watermark's text format is gathered before any sheet, so watermark formats take
            // the lowest indices in the text format table.
            presentation.Watermarks.ForEach(wmp => _textFormats.Add(wmp.TextFormat));

            AddUniformIdsToCache(presentation.Watermarks.Select(w => w.BoundItem));
            AddUniformIdsToCache(presentation.DropTables.Select(d => d.BoundItem));

            CollectData(presentation.Sheets);
        }

        private void CollectData(IItemProvider<string, ISheetPresentation> sheets)
        {
            foreach (var sheet in sheets.Items)
            {
                // Bound cell ids are taken from AllCells, while the formats below come from
                // SpreadsheetCells.Items.
                AddUniformIdsToCache(sheet.AllCells.Select(c => c.BoundCellId));
                AddUniformIdsToCache(sheet.ExpandableSections.Items.Select(s => s.BoundArray));
                AddUniformIdsToCache(sheet.RowColBindings.Select(b => b.BindingPath));

                _sheets.Add(sheet);

                foreach (var cell in sheet.SpreadsheetCells.Items)
                {
                    _cellFormats.Add(cell.CellFormat);
                    _valueFormats.Add(cell.ValueFormat);
                    _textFormats.Add(cell.TextFormat);

                    // The spans of a cell's formatted text carry their own text formats, so they
                    // are gathered too; otherwise the text formats added in CreateFormatSpans
                    // would not be part of the collection pass.
                    var formattedText = cell.GetFormattedText(false);
                    if (formattedText != null)
                    {
                        formattedText.Formatting.Spans.ForEach(tvs => _textFormats.Add(tvs.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Adds four borders (left, right, top, bottom) for each gathered cell format, in that
        /// order for each format in turn.
        /// </summary>
        private void ProcessCellFormats()
        {
            foreach (var format in _cellFormats.Items)
            {
                _borders.Add(format.LeftBorder);
                _borders.Add(format.RightBorder);
                _borders.Add(format.TopBorder);
                _borders.Add(format.BottomBorder);
            }
        }

        /// <summary>
        /// Returns -1 for a null id, which stands for an unbound item in the record; any other id
        /// gets its position in the serialized id cache.
        /// </summary>
        private int GetBindingId(IUniformId id)
        {
            if (id == null)
            {
                return -1;
            }

            return _idCache.GetIndexOfUniformId(id);
        }

        private WatermarkRecord CreateWatermarkRecord(WatermarkPresentation wm)
        {
            return new WatermarkRecord
            {
                BindingId = _idCache.GetIndexOfUniformId(wm.BoundItem),
                TextFormat = _textFormats.Add(wm.TextFormat),
            };
        }

        /// <summary>
        /// Symbology, code and display code are copied only when a formatted barcode exists;
        /// otherwise those record fields keep their default values.
        /// </summary>
        private BarcodeRecord CreateBarcodeRecord(BarcodePresentation bc)
        {
            var result = new BarcodeRecord
            {
                BindingId = _idCache.GetIndexOfUniformId(bc.BoundItem),
            };

            if (bc.FormattedBarcode != null)
            {
                result.Format = (int)bc.FormattedBarcode.Symbology;
                result.Code = bc.FormattedBarcode.Code;
                result.DisplayCode = bc.FormattedBarcode.DisplayCode;
            }

            return result;
        }

        private DropTableRecord CreateDropTableRecord(DropTable dt)
        {
            return new DropTableRecord
            {
                BindingId = _idCache.GetIndexOfUniformId(dt.BoundItem),
                IncludeBlank = dt.IncludeBlank,
                LimitToList = dt.LimitToList,
                Destination = dt.Destination,
                Source = dt.Source,
                DropTableType = dt.DropTableType,
                EditOnly = dt.EditOnly,
                MappingRange = dt.MappingRange,
                ReturnColumn = dt.ReturnColumn,
                DisplayColumns = string.Join(":", dt.DisplayColumns),
            };
        }

        private SheetPresentationRecord CreateSheetPresentation(ISheetPresentation presentation)
        {
            // Formatted text ids are numbered per sheet: the builder is emptied before each sheet,
            // so a FormattedTextId of 0 in two sheets points to different entries.
            _formattedText.Clear();

            var result = new SheetPresentationRecord
            {
                Name = presentation.Name,
                SheetLimit = presentation.SheetLimit,
                Index = presentation.Index,
                Height = presentation.Height,
                Width = presentation.Width,
                TabOrder = presentation.TabOrder,
                PrintTheseRows = presentation.PrintTheseRows,
                PrintAreas = presentation.PrintAreas.Items.Select(CreateSheetPrintAreaRecord).ToArray(),
                RowFormatSpans = presentation.RowFormats.Spans.Select(CreateRowFormatRecord).ToArray(),
                ColFormatSpans = presentation.ColFormats.Spans.Select(CreateColFormatRecord).ToArray(),
                RowColVisibility = presentation.RowColBindings.Select(CreateRowColVisibilityRecord).ToArray(),
                ExpandableSections = presentation.ExpandableSections.Items.Select(CreateSheetSectionRecord).ToArray(),
                MergedRanges = presentation.MergedRanges.ToArray(),
                SpreadsheetCells = CreateSpreadsheetCellsRecord(presentation.SpreadsheetCells)
            };

            result.FormattedText = _formattedText.ToArray();
            result.Lines = presentation.Graphics.OfType<ILineGraphic>().Select(CreateLineGraphicRecord).ToArray();
            result.Images = presentation.Graphics.OfType<IImageGraphic>().Select(CreateImageGraphicRecord).ToArray();
            result.RowPageBreaks = presentation.RowPageBreaks.Select(CreateRowPageBreakRecord).ToArray();
            result.ColPageBreaks = presentation.ColPageBreaks.Select(CreateColPageBreakRecord).ToArray();

            if(presentation.Graphics.OfType<ITextGraphic>().Any())
            {
                Console.WriteLine("TextGraphic found");
            }

            return result;
        }

        public static RowPageBreakRecord CreateRowPageBreakRecord(int row)
        {
            return new RowPageBreakRecord
            {
                Row = row
            };
        }
        public static ColPageBreakRecord CreateColPageBreakRecord(int col)
        {
            return new ColPageBreakRecord
            {
                Col = col
            };
        }
        /// <summary>
        /// A barcode graphic is written as a BarcodeGraphicRecord that gets its barcode data
        /// through CopyBarcodeInfo and leaves Data unset, while any other image carries its Source
        /// bytes in Data.
        /// </summary>
        private static IImageGraphicRecord CreateImageGraphicRecord(IImageGraphic graphic)
        {
            if (graphic is IBarcodeGraphic bc)
            {
                var result = new BarcodeGraphicRecord
                {
                    Id = graphic.Id,
                    StartRow = graphic.StartRow,
                    StartCol = graphic.StartCol,
                    EndRow = graphic.EndRow,
                    EndCol = graphic.EndCol,
                    TopLeft = graphic.TopLeft,
                    Width = graphic.Width,
                    Height = graphic.Height,
                };

                result.CopyBarcodeInfo(bc);

                return result;
            }

            return new ImageGraphicRecord
            {
                Id = graphic.Id,
                StartRow = graphic.StartRow,
                StartCol = graphic.StartCol,
                EndRow = graphic.EndRow,
                EndCol = graphic.EndCol,
                TopLeft = graphic.TopLeft,
                Width = graphic.Width,
                Height = graphic.Height,
                Data = graphic.Source,
            };
        }

        private static LineGraphicRecord CreateLineGraphicRecord(ILineGraphic graphic)
        {
            return new LineGraphicRecord
            {
                Id = graphic.Id,
                From = graphic.From,
                To = graphic.To,
                Width = graphic.Width,
                Color = graphic.Color,
            };
        }

        private SheetSectionRecord CreateSheetSectionRecord(ISheetSection section)
        {
            return new SheetSectionRecord
            {
                Id = section.Id,
                ActiveRecordName = section.ActiveRecordName,
                BoundArray = GetBindingId(section.BoundArray),
                MaxVisibleRecords = section.MaxVisibleRecords,
                MinVisibleRecords = section.MinVisibleRecords,
                Orientation = section.Orientation,
                SectionType = section.SectionType,
                Start = section.Start,
                Stride = section.Stride
            };
        }

        private RowColVisibilityRecord CreateRowColVisibilityRecord(RowColVisibilityBinding binding)
        {
            return new RowColVisibilityRecord
            {
                Axis = binding.Axis,
                Index = binding.Index,
                Binding = GetBindingId(binding.BindingPath),
            };
        }

        private static RowFormatRecord CreateRowFormatRecord(IValueSpan<RowFormat> span)
        {
            return new RowFormatRecord
            {
                Start = span.Start,
                End = span.End,
                Hidden = span.Value.Hidden,
                Height = span.Value.Height,
            };
        }

        private static ColFormatRecord CreateColFormatRecord(IValueSpan<ColFormat> span)
        {
            return new ColFormatRecord
            {
                Start = span.Start,
                End = span.End,
                Hidden = span.Value.Hidden,
                Width = span.Value.Width,
            };
        }

        /// <summary>
        /// An empty matrix returns an empty array at once. Otherwise merged cells are dropped
        /// unless they are the head of their merge, so a merged range of three cells produces a
        /// single record, which carries the merge through MergedRange.
        /// </summary>
        private MatrixCellPresentationRecord[] CreateSpreadsheetCellsRecord(IMatrix<IMatrixCellPresentation> spreadsheetCells)
        {
            if (!spreadsheetCells.Items.Any())
            {
                return new MatrixCellPresentationRecord[0];
            }

            return spreadsheetCells
                .ItemsWithPosition()
                .Where(cellWithPos => !cellWithPos.Item.IsMerged || cellWithPos.Item.IsMergedHead)
                .Select(cwp => CreateMatrixCellPresentationRecord(cwp.Item))
                .ToArray();
        }

        private MatrixCellPresentationRecord CreateMatrixCellPresentationRecord(IMatrixCellPresentation item)
        {
            // The three format indices are stored together as one tuple, so a cell record holds a
            // single FormatTuple index rather than three separate ones.
            var cellFormat = _cellFormats.Add(item.CellFormat);
            var textFormat = _textFormats.Add(item.TextFormat);
            var valueFormat = _valueFormats.Add(item.ValueFormat);

            // The builder holds FormatTupleRecordEqualityComparer, which compares the three
            // indices, so cells with the same three formats are compared equal there.
            var formatTuple = _formatTuples.Add(new FormatTupleRecord
            {
                CellFormat = cellFormat,
                ValueFormat = valueFormat,
                TextFormat = textFormat
            });

            var result = new MatrixCellPresentationRecord
            {
                PresentationTypeHint = item.PresentationTypeHint,
                TabOrder = item.TabOrder,
                PresentationGroupId = item.PresentationGroupId,
                FormatTuple = formatTuple,
                BindingId = GetBindingId(item.BoundCellId),
                LockState = item.LockState,
                CellPosition = item.CellPosition,
                IsMerged = item.IsMerged,
                IsMergedHead = item.IsMergedHead,
                MergedRange = item.MergedRange,
                FormattedTextId = CreateFormattedText(item.GetFormattedText(false)),
                PrivateData = item.PrivateData
            };

            return result;
        }

        /// <summary>
        /// Returns -1 when the cell has no formatted text; otherwise the record's index in this
        /// sheet's formatted text table.
        /// </summary>
        private int CreateFormattedText(IFormattedText formattedText)
        {
            if (formattedText == null)
            {
                return -1;
            }

            var record = new FormattedTextRecord
            {
                Text = formattedText.Text,
                FormattingActions = CreateFormatActions(formattedText.FormattingActions),
                Formatting = CreateFormatSpans(formattedText.Formatting.Spans)
            };

            return _formattedText.Add(record);
        }

        /// <summary>
        /// A null or empty sequence yields an empty array, so the record never holds a null array.
        /// A non-empty sequence is enumerated twice: once by Any and once by the loop.
        /// </summary>
        private static FormatActionRecord[] CreateFormatActions(IEnumerable<FormatAction> actions)
        {
            if (actions == null || !actions.Any())
                return new FormatActionRecord[0];

            var result = new List<FormatActionRecord>();
            foreach (var action in actions)
            {
                result.Add(new FormatActionRecord
                {
                    Index = action.Index,
                    Action = action.Action,
                });
            }

            return result.ToArray();
        }

        /// <summary>
        /// Each span keeps its start and end and swaps its TextFormat object for an index into the
        /// text format table; null or empty input gives an empty array.
        /// </summary>
        private TextFormatSpanRecord[] CreateFormatSpans(IEnumerable<IValueSpan<TextFormat>> spans)
        {
            if (spans == null || !spans.Any())
                return new TextFormatSpanRecord[0];

            var result = new List<TextFormatSpanRecord>();
            foreach (var span in spans)
            {
                result.Add(new TextFormatSpanRecord
                {
                    Start = span.Start,
                    End = span.End,
                    TextFormat = _textFormats.Add(span.Value),
                });
            }

            return result.ToArray();
        }

        private static SheetPrintAreaRecord CreateSheetPrintAreaRecord(ISheetPrintArea spa)
        {
            return new SheetPrintAreaRecord
            {
                Id = spa.Id,
                PrintArea = spa.PrintArea,
                LeftMargin = spa.LeftMargin,
                RightMargin = spa.RightMargin,
                TopMargin = spa.TopMargin,
                BottomMargin = spa.BottomMargin,
                HeaderMargin = spa.HeaderMargin,
                FooterMargin = spa.FooterMargin,
                Options = spa.Options,
                Title = spa.Title,
                PrintScale = spa.PrintScale,
                PagesWide = spa.PagesWide,
                PagesTall = spa.PagesTall,
                PaperSize = spa.PaperSize,
                FirstPageNumber = spa.FirstPageNumber,
                Header = spa.Header,
                Footer = spa.Footer,
                PrintAreaLocal = spa.PrintAreaLocal,
                PrintTitles = spa.PrintTitles,
                PrintTitlesLocal = spa.PrintTitlesLocal,
            };
        }

        private static CellBorderRecord CreateCellBorderRecord(ICellBorder arg)
        {
            // Only color and style are taken from the border.
            return CellBorderRecord.Create(arg.Color, arg.Style);
        }

        private CellFormatRecord CreateCellFormat(ICellFormat arg)
        {
            return new CellFormatRecord
            {
                HorizontalAlignment = arg.HorizontalAlignment,
                VerticalAlignment = arg.VerticalAlignment,
                WordWrap = arg.WordWrap,
                OcrAlignment = arg.OcrAlignment,
                PatternBackgroundColor = arg.PatternBackgroundColor,
                PatternForegroundColor = arg.PatternForegroundColor,
                PatternStyle = arg.PatternStyle,
                IgnoreBackgroundForPrint = arg.IgnoreBackgroundForPrint,
                LeftBorderId = _borders.Add(arg.LeftBorder),
                RightBorderId = _borders.Add(arg.RightBorder),
                TopBorderId = _borders.Add(arg.TopBorder),
                BottomBorderId = _borders.Add(arg.BottomBorder)
            };
        }

        private static ValueFormatRecord CreateValueFormat(ValueFormat arg)
        {
            return new ValueFormatRecord
            {
                ValueFormatType = arg.ValueFormatType,
                Format = arg.Format
            };
        }

        private static TextFormatRecord CreateTextFormatRecord(TextFormat tf)
        {
            return new TextFormatRecord
            {
                Family = tf.Family,
                Italic = tf.Italic,
                Size = tf.Size,
                Stretch = tf.Stretch,
                Strikethrough = tf.Strikethrough,
                TextColor = tf.TextColor,
                Underline = tf.Underline,
                Weight = tf.Weight
            };
        }

        readonly IList<ISheetPresentation> _sheets = new List<ISheetPresentation>();
        readonly IndexedArrayBuilder<ICellFormat> _cellFormats = new IndexedArrayBuilder<ICellFormat>();
        readonly IndexedArrayBuilder<ICellBorder> _borders = new IndexedArrayBuilder<ICellBorder>();
        readonly IndexedArrayBuilder<FormatTupleRecord> _formatTuples = new IndexedArrayBuilder<FormatTupleRecord>(new FormatTupleRecordEqualityComparer());

        /// <summary>
        /// Compares tuples by their three integer indices. The hash mixes them with the factor 397:
        /// for indices 1, 2 and 3 it gives ((1*397 ^ 2) * 397) ^ 3 = (399 * 397) ^ 3 = 158403 ^ 3 =
        /// 158400, since multiplication binds tighter than XOR.
        /// </summary>
        class FormatTupleRecordEqualityComparer : IEqualityComparer<FormatTupleRecord>
        {
            public bool Equals(FormatTupleRecord x, FormatTupleRecord y)
            {
                return x.CellFormat == y.CellFormat && x.TextFormat == y.TextFormat &&
                    x.ValueFormat == y.ValueFormat;
            }

            public int GetHashCode(FormatTupleRecord obj)
            {
                return ((obj.CellFormat.GetHashCode() * 397) ^ obj.TextFormat.GetHashCode()) * 397 ^ obj.ValueFormat.GetHashCode();
            }
        }

        readonly IndexedArrayBuilder<FormattedTextRecord> _formattedText = new IndexedArrayBuilder<FormattedTextRecord>(new FormattedTextRecordEqualityComparer());

        /// <summary>
        /// Two formatted texts are equal when their text, their format actions in order, and their
        /// spans in order all match. The hash uses only the text, so equal records always share a
        /// hash, and texts that differ only in formatting collide and are told apart by Equals.
        /// </summary>
        class FormattedTextRecordEqualityComparer : IEqualityComparer<FormattedTextRecord>
        {
            public bool Equals(FormattedTextRecord x, FormattedTextRecord y)
            {
                // Calls Equals on x.Text, so a record whose Text is null throws here.
                if (!x.Text.Equals(y.Text))
                    return false;

                if (!PrivateEquals(x.FormattingActions, y.FormattingActions))
                    return false;

                if (!PrivateEquals(x.Formatting, y.Formatting))
                    return false;

                return true;
            }

            public int GetHashCode(FormattedTextRecord obj)
            {
                return obj.Text.GetHashCode();
            }

            static bool PrivateEquals(FormatActionRecord[] x, FormatActionRecord[] y)
            {
                if (x.Length != y.Length)
                    return false;

                for (var i = 0; i < x.Length; i++)
                {
                    if (x[i].Index != y[i].Index)
                        return false;

                    if (!x[i].Action.Equals(y[i].Action))
                        return false;
                }
                return true;
            }

            /// <summary>
            /// Spans are compared by start, end and text format index, so two spans match when
            /// their formats map to the same index.
            /// </summary>
            static bool PrivateEquals(TextFormatSpanRecord[] x, TextFormatSpanRecord[] y)
            {
                if (x.Length != y.Length)
                    return false;

                for (var i = 0; i < x.Length; i++)
                {
                    if (x[i].Start != y[i].Start)
                        return false;

                    if (x[i].End != y[i].End)
                        return false;

                    if (x[i].TextFormat != y[i].TextFormat)
                        return false;
                }
                return true;
            }
        }

        readonly IndexedArrayBuilder<ValueFormat> _valueFormats = new IndexedArrayBuilder<ValueFormat>();
        readonly IndexedArrayBuilder<TextFormat> _textFormats = new IndexedArrayBuilder<TextFormat>();
        /// <summary>
        /// Holds every bound id gathered in CollectData. It is serialized into UniformIds, and its
        /// indices become the binding ids in the records.
        /// </summary>
        private readonly UniformIdCacheOld _idCache = new UniformIdCacheOld();
    }
}
