/*
 * Moves form and sheet presentation state into and out of delta objects. ApplySheetDelta walks a
 * SheetPresentationDelta and copies onto the sheet only the parts that carry a value. It hands
 * span, cell and formatted-text parts to the private Apply and ApplyDelta overloads, which apply
 * the shared cell fields before column, row or position fields. ToDelta goes the other way for a
 * whole form, building a full snapshot whose sheets come from the sheet-level ToDelta.
 */
namespace Sollavo.Runtime.Presentation
{
	using Sollavo.Core.Collections;
	using Sollavo.Core.Diagnostics;
	using Sollavo.Core.Matrix;
	using Sollavo.Runtime.Presentation.Delta;
	using Sollavo.Runtime.UniformIds;
	using Sollavo.Runtime.Structure.Forms.Common;
	using System.Collections.Generic;
	using System.Linq;
	using System;
	using System.IO;

	using Core;

	public static class IFormPresentationExtensions
	{
		private static readonly ILog Log = LogFactory.Create(LogTypes.Multiple);

		/// <summary>
		/// Passes name and createIfNotFound straight to the sheet collection's GetItem, so lookup
		/// and creation follow that collection's rules.
		/// </summary>
		public static ISheetPresentation GetSheet(this IFormPresentation formPresentation, string name, bool createIfNotFound)
		{
			return formPresentation.Sheets.GetItem(name, createIfNotFound);
		}

		/// <summary>
		/// Each block runs only when its part of the delta is present, meaning a non-null Value or
		/// HasValue, so absent parts leave the sheet's current state untouched.
		/// </summary>
		private static void ApplySheetDelta(ISheetPresentation sheet, SheetPresentationDelta delta)
		{
			if (delta.Name.Value != null)
			{
				sheet.Name = delta.Name.Value;
			}

			if (delta.Index.HasValue)
			{
				sheet.Index = delta.Index.Value;
			}

			if (delta.Height.HasValue)
			{
				sheet.Height = delta.Height.Value;
			}

			if (delta.Width.HasValue)
			{
				sheet.Width = delta.Width.Value;
			}

			// Merged ranges are added to the sheet's existing merges one at a time; nothing is
			// unmerged first.
			if (delta.MergedRanges.HasValue)
			{
				delta.MergedRanges.Value.ForEach(sheet.Merge);
			}

			// Column and row spans go through Apply, which clears the sheet's spans first when the
			// delta has WasCleared set.
			if (delta.ColFormats.Value != null)
			{
				sheet.ColFormats.Apply<ColFormat, ColFormatDelta>(delta.ColFormats.Value, cfd => cfd.ToColFormat());
			}

			if (delta.RowFormats.Value != null)
			{
				sheet.RowFormats.Apply<RowFormat, RowFormatDelta>(delta.RowFormats.Value, cfd => cfd.ToRowFormat());
			}

			if (delta.SpreadsheetCells.Value != null)
			{
				// Spreadsheet cells are handed to the matrix's own ApplyDelta, with
				// ApplySpreadsheetCellsDelta as the step for each cell.
				sheet.SpreadsheetCells.ApplyDelta(delta.SpreadsheetCells.Value, ApplySpreadsheetCellsDelta);
			}

			if (delta.PositionedCells.Value != null)
			{
				// Each positioned-cell change creates a new cell through the sheet-level
				// ApplyDelta below, so applying the same delta twice adds the cells twice.
				sheet.ApplyDelta(delta.PositionedCells.Value, ApplyPositionedCellsDelta);
			}

			if (delta.Text.Value != null)
			{
				foreach (var textDelta in delta.Text.Value)
				{
					// Text entries without a position are skipped.
					if (textDelta.Position.HasValue)
					{
						var text = textDelta.Text.Value;
						sheet.CreateText(textDelta.Position.Value, text);
					}
				}
			}

			if (delta.Lines.Value != null)
			{
				foreach (var lineDelta in delta.Lines.Value)
				{
					// Line entries are not checked the way text entries are: each one creates a
					// line from the four values it holds.
					sheet.CreateLine(lineDelta.From.Value, lineDelta.To.Value, lineDelta.Width.Value, lineDelta.Color.Value);
				}
			}
		}

		/// <summary>
		/// Replays a spans delta by running an optional clear, then applying each span's converted
		/// value over its Start to End range in the order listed. A delta built by ToDelta in
		/// SheetPresentationExtensions always sets WasCleared, so applying it replaces the target
		/// spans rather than merging into them.
		/// </summary>
		private static void Apply<T, TDelta>(this IFormatSpans<T> spans, SpansDelta<TDelta> delta, Func<TDelta, T> deltaConverter)
		{
			if (delta.WasCleared)
			{
				spans.Clear();
			}

			foreach (var spanDelta in delta.Spans)
			{
				spans.ApplyFormat(spanDelta.Start, spanDelta.End, deltaConverter(spanDelta.Value));
			}
		}

		private static void ApplySpreadsheetCellsDelta(IMatrixCellPresentation arg1, MatrixCellPresentationDelta arg2)
		{
			ApplyDelta(arg1, arg2);
		}

		/// <summary>
		/// Does nothing when CellChanges has no value. Otherwise it calls
		/// sheet.CreatePositionedCell once per change and lets applyDelta fill the new cell, so it
		/// never looks up or reuses a cell already on the sheet.
		/// </summary>
		private static void ApplyDelta(this ISheetPresentation sheet, PositionedCellDelta delta, Action<IPositionedCellPresentation, PositionedCellPresentationDelta> applyDelta)
		{
			if (!delta.CellChanges.HasValue)
			{
				return;
			}

			foreach (var positionedCellDelta in delta.CellChanges.Value)
			{
				var cell = sheet.CreatePositionedCell();
				applyDelta(cell, positionedCellDelta);
			}
		}

		/// <summary>
		/// The cast selects the ICellPresentation overload, so the shared cell fields are applied
		/// first instead of this method calling itself.
		/// </summary>
		private static void ApplyDelta(this IPositionedCellPresentation cell, PositionedCellPresentationDelta delta)
		{
			ApplyDelta((ICellPresentation)cell, delta);

			// The position is copied into a new RectDimension rather than assigned directly.
			if (delta.Position.Value != null)
			{
				cell.Position = new Sollavo.Core.Layout.RectDimension(delta.Position.Value);
			}
		}

		private static void ApplyPositionedCellsDelta(IPositionedCellPresentation arg1, PositionedCellPresentationDelta arg2)
		{
			ApplyDelta(arg1, arg2);
		}

		/// <summary>
		/// Applies the fields shared by matrix and positioned cells. Formats go through
		/// ApplyCellFormat, ApplyTextFormat and ApplyValueFormat, while tab order, bound cell and
		/// lock state are replaced outright.
		/// </summary>
		private static void ApplyDelta(this ICellPresentation cell, CellPresentationDelta delta)
		{
			if (delta.CellFormat.Value != null)
			{
				cell.ApplyCellFormat(delta.CellFormat.Value);
			}

			if (delta.TextFormat.Value != null)
			{
				cell.ApplyTextFormat(delta.TextFormat.Value);
			}

			if (delta.ValueFormat.Value != null)
			{
				cell.ApplyValueFormat(delta.ValueFormat.Value);
			}

			if (delta.TabOrder.HasValue)
			{
				cell.TabOrder = delta.TabOrder.Value;
			}
			
			if (delta.BoundCell.HasValue)
			{
				// The bound cell is stored as a MatrixPosUniformId on the MatrixCell axis; the
				// ToDelta methods read it back by parsing the id's raw string into a MatrixPos.
				cell.BoundCellId = new MatrixPosUniformId(delta.BoundCell.Value, FormsetUniformIdAxis.MatrixCell);
			}
	
			if (delta.FormattedText.Value != null)
			{
				// Passes true to GetFormattedText, whereas the reading side passes false and
				// allows a null result.
				cell.GetFormattedText(true).Apply(delta.FormattedText.Value);
			}

			if (delta.LockState.HasValue)
			{
				cell.LockState = delta.LockState.Value;
			}
		}

		/// <summary>
		/// Matrix cells get the shared cell fields first, then their column and row formats through
		/// those objects' own Apply.
		/// </summary>
		private static void ApplyDelta(this IMatrixCellPresentation cell, MatrixCellPresentationDelta delta)
		{
			ApplyDelta((ICellPresentation)cell, delta);

			if (delta.ColFormat.Value != null)
			{
				cell.Column.Apply(delta.ColFormat.Value);
			}

			if (delta.RowFormat.Value != null)
			{
				cell.Row.Apply(delta.RowFormat.Value);
			}
		}

		/// <summary>
		/// Replaces the text when present and runs formatting through the span Apply, so a cleared
		/// formatting delta drops the old runs before the new ones are laid down.
		/// </summary>
		public static void Apply(this IFormattedText text, FormattedTextDelta delta)
		{
			if (delta.Text.HasValue)
			{
				text.Text = delta.Text.Value;
			}

			if (delta.Formatting.HasValue)
			{
				text.Formatting.Apply<TextFormat, TextFormatDelta>(delta.Formatting.Value, tfd => tfd.ToTextFormat());
			}
		}


		/// <summary>
		/// Each null default format becomes an explicit null Optional and any other is converted.
		/// Sheets are converted eagerly through ToArray, so the per-sheet log lines are written
		/// during this call.
		/// </summary>
		public static FormPresentationDelta ToDelta(this IFormPresentation form)
		{
			return new FormPresentationDelta
			{
				Name = form.Name,
				DefaultCellFormat = form.DefaultCellFormat == null ? Optional.CreateNull<CellFormatDelta>() : form.DefaultCellFormat.ToDelta(),
				DefaultTextFormat = form.DefaultTextFormat == null ? Optional.CreateNull<TextFormatDelta>() : form.DefaultTextFormat.ToDelta(),
				DefaultValueFormat = form.DefaultValueFormat == null ? Optional.CreateNull<ValueFormatDelta>() : form.DefaultValueFormat.ToDelta(),
				DefaultColFormat = form.DefaultColFormat == null ? Optional.CreateNull<ColFormatDelta>() : form.DefaultColFormat.ToDelta(),
				DefaultRowFormat = form.DefaultRowFormat == null ? Optional.CreateNull<RowFormatDelta>() : form.DefaultRowFormat.ToDelta(),
				Sheets = form.Sheets == null ? Optional.CreateNull<SheetPresentationDelta[]>() : ConvertToDelta(form.Sheets.Items).ToArray()
			};
		}

		private static IEnumerable<SheetPresentationDelta> ConvertToDelta(IEnumerable<ISheetPresentation> sheets)
		{
			return sheets.Select(sheet =>
			{
				Log.Info("Converting Sheet:{0}", sheet.Name);
				return sheet.ToDelta();
			});
		}
	}
}
