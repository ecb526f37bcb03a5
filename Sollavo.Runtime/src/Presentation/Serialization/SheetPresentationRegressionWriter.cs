/*
 * Serializes sheet presentations as keyed items into a binary stream, with one fixed field
 * sequence per sheet. Write lays out sheet properties, row and column formats, merged ranges,
 * matrix cells through the cell writer, positioned cells, print areas, expandable sections,
 * visibility bindings and graphics. Anything reading the stream must follow the same order and
 * types. Matrix and positioned cells share the static WriteCell layout, and both writers use the
 * same uniform id cache.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Structure.Forms.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sollavo.Runtime.Presentation.Serialization
{
    public class SheetPresentationRegressionWriter: ItemProviderBinaryWriterBase<string, ISheetPresentation>
    {
        /// <summary>
        /// Shares this writer's BinaryWriter and id cache, so matrix cells land inline in the same
        /// stream.
        /// </summary>
        private readonly IMatrixItemWriter<IMatrixCellPresentation> _cellStreamWriter;
        private readonly UniformIdCacheOld _uniformIdCache;

        public SheetPresentationRegressionWriter(BinaryWriter writer, UniformIdCacheOld uniformIdCache) : base(writer)
        {
            _uniformIdCache = uniformIdCache;
            _cellStreamWriter = new SpreadsheetCellsRegressionWriter(writer, uniformIdCache);
        }

        /// <summary>
        /// WriteDbgStart and WriteDbgEnd bracket the whole sheet record. Collections passed with a
        /// delegate go through the Write extension, with that delegate writing each item.
        /// </summary>
        public void Write(ISheetPresentation sheet)
        {
            Writer.WriteDbgStart("SheetPresentation");
            Writer.Write(sheet.Name);
            Writer.Write(sheet.Index);
            Writer.Write(sheet.Width);
            Writer.Write(sheet.Height);
            // Enum values are stored as ints here and elsewhere, so renumbering an enum changes
            // the stream.
            Writer.Write((int) sheet.TabOrder);
            Writer.Write(sheet.RowFormats, WriteRowFormat);
            Writer.Write(sheet.ColFormats, WriteColFormat);
            Writer.Write(sheet.MergedRanges); 

            // Matrix cells go through the cell writer, whose ShouldWriteItem excludes cells
            // covered by a merge, before the positioned list is written.
            _cellStreamWriter.Write(sheet.SpreadsheetCells);
            WritePositionedCells(sheet.PositionedCells);

            Writer.Write(sheet.PrintAreas, WritePrintArea);
            Writer.Write(sheet.ExpandableSections, WriteExpandableSection);
            WriteRowColBindings(sheet.RowColBindings);
            WriteGraphics(sheet.Graphics);
            
            Writer.WriteDbgEnd();
        }

        /// <summary>
        /// The sequence is materialized once so the count written first matches the items that
        /// follow, even when the input is lazy.
        /// </summary>
        private void WriteRowColBindings(IEnumerable<RowColVisibilityBinding> bindings)
        {
            var bindingsContainer = bindings.ToList();

            Writer.Write(bindingsContainer.Count);
            foreach (var binding in bindingsContainer)
            {
                Writer.Write((int) binding.Axis);
                Writer.Write(binding.Index);
                // The binding path goes through the id cache rather than being written directly.
                _uniformIdCache.WriteUniformId(Writer, binding.BindingPath);
            }
        }

        /// <summary>
        /// Fields are written in a fixed order, with the bound array last and written through the
        /// id cache.
        /// </summary>
        private void WriteExpandableSection(BinaryWriter writer, ISheetSection section)
        {
            writer.Write(section.Id);
            writer.Write((int) section.SectionType);
            writer.Write((int) section.Orientation);
            writer.Write(section.Start);
            writer.Write(section.Stride);
            writer.Write(section.MinVisibleRecords);
            writer.Write(section.MaxVisibleRecords);
            writer.Write(section.ActiveRecordName);
            _uniformIdCache.WriteUniformId(writer, section.BoundArray);
        }

        /// <summary>
        /// Writes margins, scaling, page counts, header and footer strings and titles, then Options
        /// and PaperSize in their string form rather than as numbers.
        /// </summary>
        private static void WritePrintArea(BinaryWriter writer, ISheetPrintArea printArea)
		{
            writer.WriteDbgStart("PrintArea");
			writer.Write(printArea.Id);
            writer.Write(printArea.PrintArea);
            writer.Write(printArea.LeftMargin);
			writer.Write(printArea.RightMargin);
			writer.Write(printArea.TopMargin);
			writer.Write(printArea.BottomMargin);
			writer.Write(printArea.HeaderMargin);
			writer.Write(printArea.FooterMargin);
			writer.Write(printArea.PrintScale);
			writer.Write(printArea.PagesWide);
			writer.Write(printArea.PagesTall);
			writer.Write(printArea.FirstPageNumber);
			writer.Write(printArea.Header);
			writer.Write(printArea.Footer);
			writer.Write(printArea.PrintAreaLocal);
			writer.Write(printArea.PrintTitles);
			writer.Write(printArea.PrintTitlesLocal);
			writer.Write(printArea.Title);
            
            var options = printArea.Options.ToString();
            writer.Write(options);

            var paperSize = printArea.PaperSize.ToString();
            writer.Write(paperSize);

            writer.WriteDbgEnd();
        }

        /// <summary>
        /// No count precedes the cells. Each one is written as its position (Width, Height, Top,
        /// Left) plus the shared cell layout. After the last cell, a Dimension.Zero sits where the
        /// next Width would be.
        /// </summary>
        private void WritePositionedCells(IEnumerable<IPositionedCellPresentation> positionedCells)
        {
            foreach (var positionedCell in positionedCells)
            {
                Writer.WriteDbgStart("PositionedCell");
                Writer.Write(positionedCell.Position.Width);
                Writer.Write(positionedCell.Position.Height);
                Writer.Write(positionedCell.Position.Top);
                Writer.Write(positionedCell.Position.Left);
                WriteCell(Writer, positionedCell, _uniformIdCache);
                Writer.WriteDbgEnd();
            }
            Writer.Write(Dimension.Zero);
        }

        /// <summary>
        /// Shared by matrix and positioned cells, so both are stored with identical fields, ending
        /// with the formatted text from GetFormattedText(false).
        /// </summary>
        public static void WriteCell(BinaryWriter writer, ICellPresentation cell, UniformIdCacheOld uniformidCache)
        {
            writer.Write(cell.TabOrder);
            writer.Write(cell.PresentationGroupId);
            writer.Write((int)cell.LockState);
            writer.Write(cell.CellFormat.Index);
            WriteTextFormat(writer, cell.TextFormat);
            WriteValueFormat(writer, cell.ValueFormat);
            WritePresentationTypeHint(writer, cell.PresentationTypeHint);
            uniformidCache.WriteUniformId(writer, cell.BoundCellId);
            WriteFormattedText(writer, cell.GetFormattedText(false));
        }

        private static void WritePresentationTypeHint(BinaryWriter writer, CellPresentationType presentationTypeHint)
        {
            writer.Write((int) presentationTypeHint);
        }

        /// <summary>
        /// A null text is written as a single int 0. Otherwise the formatting collection is
        /// written, then the plain text.
        /// </summary>
        private static void WriteFormattedText(BinaryWriter writer, IFormattedText formattedText)
        {
            if (formattedText == null)
            {
                writer.Write(0);
            }
            else
            {
                writer.Write(formattedText.Formatting, WriteTextFormat);
                writer.Write(formattedText.Text);
            }
        }

        private static void WriteValueFormat(BinaryWriter writer, ValueFormat valueFormat)
        {
            writer.Write((int)valueFormat.ValueFormatType);
            writer.Write(valueFormat.Format);
        }

        private static void WriteTextFormat(BinaryWriter writer, TextFormat textFormat)
        {
            writer.Write(textFormat.Family);
            writer.Write(textFormat.Size);
            writer.Write(textFormat.Stretch);
            writer.Write(textFormat.Weight);
            writer.Write(textFormat.Italic);
            writer.Write(textFormat.Underline);
            writer.Write(textFormat.Strikethrough);
            WriteColor(writer, textFormat.TextColor);
        }

        private static void WriteColor(BinaryWriter writer, Color color)
        {
            writer.Write((int) color.Argb);
        }

        private static void WriteColFormat(BinaryWriter writer, ColFormat colFormat)
		{
            writer.Write(colFormat.Width);
            writer.Write(colFormat.Hidden);
		}

    	private static void WriteRowFormat(BinaryWriter writer, RowFormat rowFormat)
    	{
            writer.Write(rowFormat.Height);
            writer.Write(rowFormat.Hidden);
    	}

        public override void WriteKey(string key)
        {
            Writer.Write(key);
        }

        /// <summary>
        /// Each keyed item is a whole sheet, written by Write.
        /// </summary>
        public override void WriteItem(ISheetPresentation item)
        {
            Write(item);
        }

        /// <summary>
        /// Each graphic starts with its type code. Lines and images follow with their fields, while
        /// text graphics and any other type write only the code.
        /// </summary>
        private void WriteGraphics(IEnumerable<IGraphic> graphics)
        {
            var graphicsContainer = graphics.ToList();
            
            Writer.Write(graphicsContainer.Count);

            foreach (var graphic in graphicsContainer)
            {
                Writer.Write((int)graphic.GraphicType);
                switch (graphic.GraphicType)
                {
                    case GraphicType.Line:
                        WriteLineGraphic((ILineGraphic)graphic);
                        break;
                    case GraphicType.Image:
                        WriteImageGraphic((IImageGraphic)graphic);
                        break;
                    case GraphicType.Text:
                        break;
                }
            }
        }

        private void WriteLineGraphic(ILineGraphic line)
        {
            Writer.Write(line.From.X);
            Writer.Write(line.From.Y);
            Writer.Write(line.To.X);
            Writer.Write(line.To.Y);
            Writer.Write(line.Width);
            
            WriteColor(Writer, line.Color);
        }

        private void WriteImageGraphic(IImageGraphic image)
        {
            Writer.Write(image.TopLeft.X);
            Writer.Write(image.TopLeft.Y);
            Writer.Write(image.Width);
            Writer.Write(image.Height);
            Writer.Write(image.Source);
        }
    }
}
