/*
 * Copies a form's presentation into a destination form. A form copy creates the target through the
 * caller's factory and copies each sheet in turn. A sheet copy rebuilds graphics and positioned
 * cells, replaces the row and column formats, copies grid cells, and re-applies merges last. Cell
 * formats are carried across as deltas built from the source formats.
 */
using System;
using System.Linq;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Delta;

namespace Sollavo.Runtime.Presentation
{
	public class PresentationDuplicator
	{
		public IFormPresentation DuplicateForm(IFormPresentation source, Func<string, IFormPresentation> factory)
		{
			var dest = factory(source.Name);
			dest.SetDefaultTextFormat(source.DefaultTextFormat);
			dest.SetDefaultValueFormat(source.DefaultValueFormat);

			foreach (var sheet in source.Sheets.Items)
				DuplicateSheet(sheet, dest);

			return dest;
		}

		public ISheetPresentation DuplicateSheet(ISheetPresentation source, IFormPresentation destination)
		{
			// An existing sheet with the same name is reused, so the graphics and positioned cells
			// below are added to whatever it already holds.
			var dest = destination.GetSheet(source.Name, createIfNotFound: true);
			dest.Name = source.Name;
			dest.Width = source.Width;
			dest.Height = source.Height;
			foreach (var graphic in source.Graphics)
			{
				switch (graphic.GraphicType)
				{
					case GraphicType.Text:
						DuplicateText((ITextGraphic)graphic, dest);
						break; 
					case GraphicType.Line:
						DuplicateLine((ILineGraphic)graphic, dest);
						break; 
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			foreach (var cellPresentation in source.PositionedCells)
			{
				DuplicateCell(cellPresentation, dest);
			}
			
			// Cleared first so that the destination ends up with exactly the source's row and
			// column formats.
			dest.RowFormats.Clear();
			source.RowFormats.ApplyTo(dest.RowFormats);

			dest.ColFormats.Clear();
			source.ColFormats.ApplyTo(dest.ColFormats);

			var sourceCells = source.SpreadsheetCells;
			var destCells = dest.SpreadsheetCells;
			// Walks the source cells, skipping positions that are absent in the source and
			// creating destination cells wherever they are missing.
			foreach (var tuple in MatrixExtensions.Zipper(false, sourceCells, MissingItemHandling.Skip, destCells, MissingItemHandling.Create))
			{
				var sourceCell = tuple.Item1.Item;
				var destCell = tuple.Item2.Item;

				// Cells covered by a merge but not heading it are skipped; the merges applied
				// after this loop cover them.
				if (sourceCell.IsMerged && !sourceCell.IsMergedHead) continue;

				DuplicateCellPresentation(sourceCell, destCell);
			}

			// Applied only after the cell contents are copied, once every head cell exists.
			foreach (var range in source.MergedRanges)
				dest.Merge(range);

			return dest;
		}

		private static void DuplicateText(ITextGraphic source, ISheetPresentation sheet)
		{
			var dest = sheet.CreateText(source.Position, source.Text);
			foreach (var span in source.Formatting.Spans)
			{
				// Replays each span by its start and end, so the copy gets the same formatting
				// ranges over the same text.
				dest.Formatting.ApplyFormat(span.Start, span.End, span.Value);
			}
		}

		private static void DuplicateFormattedText(IFormattedText source, IFormattedText dest)
		{
			dest.Text = source.Text;
			foreach (var span in source.Formatting.Spans)
			{
				dest.Formatting.ApplyFormat(span.Start, span.End, span.Value);
			}
		}

		private static void DuplicateLine(ILineGraphic source, ISheetPresentation sheet)
		{
			sheet.CreateLine(source.From, source.To, source.Width, source.Color);
		}

		private static void DuplicateCell(IPositionedCellPresentation source, ISheetPresentation sheet)
		{
			var dest = sheet.CreatePositionedCell();
			dest.Position = source.Position;
			DuplicateCellPresentation(source, dest);
		}

		public static void DuplicateCellPresentation(ICellPresentation source, ICellPresentation dest)
		{
			dest.ApplyCellFormat(source.CellFormat.ToDelta());
			dest.ApplyTextFormat(source.TextFormat.ToDelta());
			dest.ApplyValueFormat(source.ValueFormat.ToDelta());
			dest.TabOrder = source.TabOrder;
			dest.PresentationGroupId = source.PresentationGroupId;
			dest.BoundCellId = source.BoundCellId;
			var sourceFormattedText = source.GetFormattedText(false);
			// With no source text, the destination's text is left as it was.
			if (sourceFormattedText == null)
				return;
			// Fetched with true, unlike the false used to read the source.
			var destFormattedText = dest.GetFormattedText(true);
			DuplicateFormattedText(sourceFormattedText, destFormattedText);
		}
	}
}
