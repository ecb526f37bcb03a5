/*
 * Creates graphics and cells on a sheet and sets their properties, and snapshots sheets, cells,
 * graphics and format spans into delta objects. The sheet-level ToDelta is the hub. It gathers
 * spreadsheet cells, positioned cells, row and column spans, text graphics and line graphics, then
 * converts each through the overloads below. Span snapshots are always marked as cleared, so
 * replaying them replaces the target spans rather than merging into them.
 */
namespace Sollavo.Runtime.Presentation
{
	using Core;

	using Sollavo.Core;
	using Sollavo.Core.Collections.Spans;
	using Sollavo.Core.Layout;
	using Sollavo.Core.Matrix;
	using Sollavo.Core.Diagnostics;
	using Sollavo.Runtime.Presentation.Delta;
	using Sollavo.Runtime.Structure.Forms.Common;
	using Sollavo.Runtime.UniformIds;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Linq.Expressions;

	public static class SheetPresentationExtensions
	{
		static readonly ILog _log = LogFactory.Create(typeof(SheetPresentationExtensions));

		/// <summary>
		/// Creates the graphic through the sheet, then sets its position and text; the formatted
		/// overload builds on this one.
		/// </summary>
		public static ITextGraphic CreateText(this ISheetPresentation sheet, RectDimension position, string text)
		{
			var textGraphic = sheet.CreateTextGraphic();
			textGraphic.Position = position;
			textGraphic.Text = text;

			return textGraphic;
		}

		public static ITextGraphic CreateText(this ISheetPresentation sheet, RectDimension position, string text, TextFormat format)
		{
			var textGraphic = sheet.CreateText(position, text);

			// Span ends are inclusive, so for "abc" the format covers 0 to 2. An empty string
			// gives an end of -1, and a null text throws at Length before any format is applied.
			textGraphic.Formatting.ApplyFormat(0, text.Length - 1, format);

			return textGraphic;
		}

		public static ILineGraphic CreateLine(this ISheetPresentation sheet, PointDimension from, PointDimension to, Dimension width, Color color)
		{
			var lineGraphic = sheet.CreateLineGraphic();
			lineGraphic.From = from;
			lineGraphic.To = to;
			lineGraphic.Width = width;
			lineGraphic.Color = color;
			return lineGraphic;
		}

		/// <summary>
		/// Sets the cell range the image spans, its top-left offset and size, and the raw source
		/// bytes; no values are checked here.
		/// </summary>
		public static IImageGraphic CreateImage(this ISheetPresentation sheet, int startRow, int startCol, int endRow, int endCol,
			PointDimension topLeft, Dimension width, Dimension height, byte[] source)
		{
			var imageGraphic = sheet.CreateImageGraphic();
			imageGraphic.StartRow = startRow;
			imageGraphic.StartCol = startCol;

			imageGraphic.EndRow = endRow;
			imageGraphic.EndCol = endCol;

			imageGraphic.TopLeft = topLeft;
			imageGraphic.Width = width;
			imageGraphic.Height = height;

			imageGraphic.Source = source;

			return imageGraphic;
		}

		/// <summary>
		/// Uses the same layout fields as CreateImage, but the barcode's settings are copied from
		/// barcodeInfo by CopyBarcodeInfo instead of being assigned one by one.
		/// </summary>
		public static IBarcodeGraphic CreateBarcode(this ISheetPresentation sheet,
			Int32 startRow, Int32 startCol, Int32 endRow, Int32 endCol,
			PointDimension topLeft, Dimension width, Dimension height, IBarcodeInfo barcodeInfo)
		{

			var barcodeGraphic = sheet.CreateBarcodeGraphic();

			barcodeGraphic.StartRow = startRow;
			barcodeGraphic.StartCol = startCol;
			barcodeGraphic.EndRow = endRow;
			barcodeGraphic.EndCol = endCol;

			barcodeGraphic.TopLeft = topLeft;
			barcodeGraphic.Width = width;
			barcodeGraphic.Height = height;

			barcodeGraphic.CopyBarcodeInfo(barcodeInfo);
			return barcodeGraphic;
		}

		/// <summary>
		/// Position is set before afterCreate runs, so the callback sees the final position; a null
		/// callback is skipped.
		/// </summary>
		public static IPositionedCellPresentation CreatePositionedCell(this ISheetPresentation sheet, RectDimension position, Action<IPositionedCellPresentation> afterCreate = null)
		{
			var cell = sheet.CreatePositionedCell();
			cell.Position = position;
			if (afterCreate != null)
			{
				afterCreate(cell);
			}

			return cell;
		}

		/// <summary>
		/// Only ITextGraphic and ILineGraphic entries of sheet.Graphics are carried over, and
		/// graphics of any other type are left out. Every collection is materialized with ToArray,
		/// so the delta does not follow later changes to the sheet.
		/// </summary>
		public static SheetPresentationDelta ToDelta(this ISheetPresentation sheet)
		{
			var presentationCells = sheet.SpreadsheetCells;
			var ssDelta = new MatrixCellDelta
			{
				CellChanges = presentationCells.Items.Select(ssc => ssc.ToDelta()).ToArray(),
			};
			var psDelta = new PositionedCellDelta()
			{
				CellChanges = sheet.PositionedCells.Select(ps => ps.ToDelta()).ToArray(),
			};
			var textGraphics = sheet.Graphics.OfType<ITextGraphic>();
			var lineGraphics = sheet.Graphics.OfType<ILineGraphic>();

			return new SheetPresentationDelta(sheet.Id)
			{
				Name = sheet.Name,
				Index = sheet.Index,
				Height = sheet.Height,
				Width = sheet.Width,
				MergedRanges = sheet.MergedRanges.ToArray(),
				RowFormats = sheet.RowFormats.ToDelta(rf => rf.ToDelta()),
				ColFormats = sheet.ColFormats.ToDelta(cf => cf.ToDelta()),
				SpreadsheetCells = ssDelta,
				PositionedCells = psDelta,
				Text = textGraphics.Select(t => t.ToDelta()).ToArray(),
				Lines = lineGraphics.Select(l => l.ToDelta()).ToArray()
			};
		}

		/// <summary>
		/// Carries only the graphic type, with no position or content.
		/// </summary>
		public static GraphicDelta ToDelta(this IGraphic graphic)
		{
			return new GraphicDelta
			{
				GraphicType = graphic.GraphicType,
			};
		}

		public static LinePresentationDelta ToDelta(this ILineGraphic line)
		{
			return new LinePresentationDelta
			{
				From = line.From,
				To = line.To,
				Width = line.Width,
				Color = line.Color
			};
		}

		public static TextPresentationDelta ToDelta(this ITextGraphic text)
		{
			return new TextPresentationDelta
			{
				Text = text.Text,
				Formatting =
					text.Formatting == null
						? Optional.CreateNull<Delta.SpansDelta<TextFormatDelta>>()
						: text.Formatting.ToDelta(tf => tf.ToDelta()),
				Position = text.Position
			};
		}

		/// <summary>
		/// Reads the bound cell by turning BoundCellId into its raw variant and parsing that string
		/// as a MatrixPos. This needs a non-null id whose string form parses.
		/// </summary>
		public static CellPresentationDelta ToDelta(this ICellPresentation cp)
		{
			MatrixPos bc = MatrixPos.Parse(cp.BoundCellId.ToRawVariant().AsString);
			return new CellPresentationDelta()
			{
				CellFormat = cp.CellFormat.ToDelta(),
				TextFormat = cp.TextFormat.ToDelta(),
				ValueFormat = cp.ValueFormat.ToDelta(),
				TabOrder = cp.TabOrder,
				LockState = cp.LockState,
				BoundCell = bc,
				PresentationGroupId = cp.PresentationGroupId
			};
		}

		/// <summary>
		/// Reads formatted text with false and maps a null result to an explicit null Optional.
		/// Besides the shared cell fields, it records the cell's grid position, merged range, and
		/// column and row formats.
		/// </summary>
		public static MatrixCellPresentationDelta ToDelta(this IMatrixCellPresentation cp)
		{
			var text = cp.GetFormattedText(false);
			return new MatrixCellPresentationDelta
			{
				CellPosition = cp.CellPosition,
				MergedRange = cp.MergedRange,
				TabOrder = cp.TabOrder,
				LockState = cp.LockState,
				ColFormat = cp.Column.ToDelta(),
				RowFormat = cp.Row.ToDelta(),
				CellFormat = cp.CellFormat.ToDelta(),
				TextFormat = cp.TextFormat.ToDelta(),
				ValueFormat = cp.ValueFormat.ToDelta(),
				FormattedText = text == null ? Optional.CreateNull<FormattedTextDelta>() : text.ToDelta(),
				BoundCell = MatrixPos.Parse(cp.BoundCellId.ToRawVariant().AsString),
				PresentationGroupId = cp.PresentationGroupId
			};
		}

		public static FormattedTextDelta ToDelta(this IFormattedText text)
		{
			return new FormattedTextDelta
			{
				Text = text.Text,
				Formatting =
					text.Formatting == null
						? Optional.CreateNull<Delta.SpansDelta<TextFormatDelta>>()
						: text.Formatting.ToDelta(tf => tf.ToDelta()),
			};
		}

		/// <summary>
		/// Has the same shape as the matrix cell snapshot, but copies the rectangle position into a
		/// new RectDimension in place of grid position, merge and column or row formats.
		/// </summary>
		public static PositionedCellPresentationDelta ToDelta(this IPositionedCellPresentation cp)
		{
			var text = cp.GetFormattedText(false);
			MatrixPos bc = MatrixPos.Parse(cp.BoundCellId.ToRawVariant().AsString);
			return new PositionedCellPresentationDelta
			{
				Position = new RectDimension(cp.Position),
				TabOrder = cp.TabOrder,
				LockState = cp.LockState,
				CellFormat = cp.CellFormat.ToDelta(),
				TextFormat = cp.TextFormat.ToDelta(),
				ValueFormat = cp.ValueFormat.ToDelta(),
				BoundCell = bc,
				FormattedText = text == null ? Optional.CreateNull<FormattedTextDelta>() : text.ToDelta(),
				PresentationGroupId = cp.PresentationGroupId
			};
		}

		/// <summary>
		/// WasCleared is always true, so the Apply in IFormPresentationExtensions clears the target
		/// before laying down these spans. Start, End and SpanCount are copied as they are.
		/// </summary>
		public static Delta.SpansDelta<TDelta> ToDelta<T, TDelta>(this IFormatSpans<T> spans, Func<T, TDelta> convert)
		{
			return new Delta.SpansDelta<TDelta>
			{
				Start = spans.Start,
				WasCleared = true,
				End = spans.End,
				SpanCount = spans.SpanCount,
				Spans = spans.Spans.ToDelta(convert).ToArray()
			};
		}

		/// <summary>
		/// This is a lazy projection: each span's value is converted only when enumerated, which
		/// the caller above forces with ToArray.
		/// </summary>
		public static IEnumerable<SpanDelta<TDelta>> ToDelta<T, TDelta>(this IEnumerable<IValueSpan<T>> spans, Func<T, TDelta> convert)
		{
			return spans.Select(item => new SpanDelta<TDelta>
			{
				Start = item.Start,
				Length = item.Length,
				End = item.End,
				Value = convert(item.Value)
			});
		}

		public static void InitializeDefaults(this ISheetPresentation sheet)
		{
			// Covers every column and row, starting at index 1, up to the spreadsheet width and
			// height constants with the default formats.
			sheet.ColFormats.ApplyFormat(1, SpreadsheetConstants.ExcelSpreadsheetWidth, ColFormat.Default);
			sheet.RowFormats.ApplyFormat(1, SpreadsheetConstants.ExcelSpreadsheetHeight, RowFormat.Default);
		}

		/// <summary>
		/// Returns a view over SpreadsheetCells that the adapter fills with a SurrogateCell, built
		/// from the position and this sheet, wherever a position has no cell of its own.
		/// </summary>
		public static IMatrix<IMatrixCellPresentation> ApparentSpreadsheetCells(this ISheetPresentation sheet)
		{
			// first make the cell matrix rectangular, filling in any unpopulated cells in between.
			IMatrix<IMatrixCellPresentation> populatedCellsMatrix =
				new MatrixFillInAdapter<IMatrixCellPresentation>(sheet.SpreadsheetCells, pos => new SurrogateCell(pos, sheet));

			return populatedCellsMatrix;
		}
	}
}
