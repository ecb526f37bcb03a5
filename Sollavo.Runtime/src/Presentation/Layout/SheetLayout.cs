/*
 * Computes the on-screen layout of a sheet: which rows, columns, matrix cells, positioned cells,
 * borders and graphics fall inside the current viewport. Row and column dimensions come from a
 * SheetDimensionAdapter built over the sheet and a row/column visibility resolver. Dimension
 * changes and Refresh call the base OnViewChanged, and the ViewLayoutChanged handler refreshes the
 * border generator, drops the cached cell layouts and re-points the cell-change stream at the new
 * visible range. Matrix and positioned cells are then laid out lazily on the next read and stay
 * cached until the next reset, with matrix layout done under a lock. Each model recalculation
 * refreshes the dynamic graphics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gibraltar;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation.Layout.Paginator;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation.Layout
{
	/// <summary>
	///     Integrated sheet layout which takes column and row layout, determines which rows, columns, and cells are
	///     visible and lays out all of them.
	/// </summary>
	public class SheetLayout : MatrixViewLayout, ISheetLayout, ILayedOutCellResolver
	{
		#region Fields ---------------------------------------------------------------------------------------------------

		private static readonly ILog Log = LogFactory.Create(LogTypes.SheetLayout);
		/// <summary>
		/// Built in the constructor over the sheet; it supplies expanded sections, the
		/// print-these-rows and show-hidden flags, and raises the Changed events that re-run the
		/// view change.
		/// </summary>
		private readonly IMatrixLayoutDimensions _rowColDimensions;
		private readonly ICalcModelAdaptor _calcModelAdaptor;
		private readonly IValueFormattingServices _formattingServices;
		/// <summary>
		/// Starts with a null inner source; the view-changed handler swaps in the sheet's change
		/// stream for the current visible range, and Dispose sets it back to null.
		/// </summary>
		private readonly DeferredSubscription<IMatrixCellPresentation> _matrixCellPresentationChanges;
		/// <summary>
		/// One list reused for every layout pass; StartUpdate and FinishUpdate bracket each
		/// regeneration.
		/// </summary>
		private readonly LayedOutMatrixCellList _visibleMatrixCells;
		private readonly IRowColVisibilityResolver _rowColVisibilityResolver;
		private readonly GraphicElementLayoutEngine _graphicLayoutEngine;
		private readonly IContextAwareFormulaEvaluator _formulaEvaluator;
		/// <summary>
		/// Stays null until the view-changed handler first runs, which the constructor causes
		/// through InitializeView.
		/// </summary>
		private BorderGenerator _borderGenerator;
		/// <summary>
		/// Null means the positioned cells must be laid out again on the next read.
		/// </summary>
		private IList<LayedOutPositionedCell> _visiblePositionedCells;
		/// <summary>
		/// A deferred Where over _visibleMatrixCells, so it filters whatever the list holds when it
		/// is enumerated.
		/// </summary>
		private IEnumerable<LayedOutMatrixCell> _nonTrivialVisibleCells;
		private bool _disposed;
		/// <summary>
		/// Serialises GenerateVisibleMatrixCells and UpdateCellLayout, since both rebuild the same
		/// cell list.
		/// </summary>
		private readonly object _lock = new object();
		private readonly System.Reactive.Disposables.CompositeDisposable _subscriptions =
			new System.Reactive.Disposables.CompositeDisposable();
		/// <summary>
		/// Starts true so the first read of the matrix cells triggers a full layout.
		/// </summary>
		private bool _visibleMatrixCellsUpdateNeeded = true;

		#endregion

		#region Constructor ----------------------------------------------------------------------------------------------

		/// <summary>
		/// Construction order matters: the visibility resolver must exist before the dimension
		/// adapter that takes it, and SetSheetDefinition must come before InitializeView, which
		/// lays out the first view.
		/// </summary>
		public SheetLayout(ISheetPresentation sheet,
			ICalcModelAdaptor calcModelAdaptor,
			IValueFormattingServices formattingServices,
			ISheetSectionCursorProvider sheetSectionCursorProvider,
			IRowColVisibilityResolver rowColVisibilityResolver,
			IContextAwareFormulaEvaluator formulaEvaluator)
		{
			Sheet = sheet;
			_calcModelAdaptor = calcModelAdaptor;
			_formattingServices = formattingServices;
			_matrixCellPresentationChanges = new DeferredSubscription<IMatrixCellPresentation>(null);
			_visibleMatrixCells = new LayedOutMatrixCellList(_calcModelAdaptor, _formattingServices);
			// With no resolver supplied, a default one is built that calls back into this layout.
			_rowColVisibilityResolver = rowColVisibilityResolver ??
			                            new RowColVisibilityResolver(sheet, _calcModelAdaptor, this);
			_rowColDimensions = new SheetDimensionAdapter(sheet, sheetSectionCursorProvider, calcModelAdaptor,
				_rowColVisibilityResolver);
			_formulaEvaluator = formulaEvaluator;
			_graphicLayoutEngine = new GraphicElementLayoutEngine(this, formulaEvaluator);
			Watermarks = Enumerable.Empty<LayedOutTextWatermark>();

			// Any change to row/column dimensions re-runs the view change, which resets the cached
			// cells.
			_subscriptions.Add(_rowColDimensions.Changed.Subscribe(DimensionsChanged));

			SetSheetDefinition(_rowColDimensions);

			// The handler is attached before InitializeView, so it also runs for the initial view.
			ViewLayoutChanged += IntegratedSheetLayoutViewChanged;
			InitializeView();

			// Each recalculation of the model refreshes the content of dynamic graphics.
			_subscriptions.Add(_calcModelAdaptor.Recalculated.Subscribe(_ => UpdateDynamicGraphics()));
		}

		/// <summary>
		/// Lazily regenerates the matrix cells when a reset has marked them stale, then returns the
		/// cached list.
		/// </summary>
		private IEnumerable<LayedOutMatrixCell> VisibleMatrixCells
		{
			get
			{
				if (_visibleMatrixCellsUpdateNeeded)
				{
					GenerateVisibleMatrixCells();
				}

				return _visibleMatrixCells;
			}
		}

		private IEnumerable<LayedOutPositionedCell> VisiblePositionedCells
		{
			// ToList materialises the query once, which also runs UpdateBinding on each positioned
			// cell; later reads reuse the list until ResetLayout clears it.
			get { return _visiblePositionedCells ?? (_visiblePositionedCells = GetVisiblePositionedCells().ToList()); }
		}

		#endregion

		#region Implementation of ISheetLayout

		public IObservable<IMatrixCellPresentation> MatrixCellPresentationChanges
		{
			get { return _matrixCellPresentationChanges; }
		}

		public bool UsePrintTheseRows
		{
			get { return _rowColDimensions.UsePrintTheseRows; }
			set { _rowColDimensions.UsePrintTheseRows = value; }
		}

		public bool AutosizeUserCells { get; set; }

		public IEnumerable<IExpandedSection> ExpandedSections
		{
			get { return _rowColDimensions.ExpandedSections; }
		}

		public IExpandedSection GetExpandedSection(ViewPosId viewPos)
		{
			return _rowColDimensions.GetExpandedSection(viewPos);
		}

		public IExpandedSection GetExpandedSection(string sectionName)
		{
			return _rowColDimensions.GetExpandedSection(sectionName);
		}

		/// <summary>
		/// Sections are handled in Start order and each is compared against the already-shifted
		/// range. Example: print rows 5..10 with a vertical section starting at row 3 holding 4
		/// records of stride 2 adds 8 rows, so the range moves to 13..18; a section starting inside
		/// the range (say row 15) with no records still adds max(0,1)=1 row, giving 13..19.
		/// </summary>
		public MatrixRange ExpandPrintArea(MatrixRange printArea)
		{
			var result = printArea;
			// Only SheetDimensionAdapter.SectionData entries take part; other expanded sections
			// are skipped.
			var sections = ExpandedSections.OfType<SheetDimensionAdapter.SectionData>().ToList();
			var vsections =
				sections.Where(a => a.Section.Orientation == SectionOrientation.Vertical)
					.OrderBy(a => a.Section.Start)
					.ToList();
			var hsections =
				sections.Where(a => a.Section.Orientation == SectionOrientation.Horizontal)
					.OrderBy(a => a.Section.Start)
					.ToList();
			foreach (var section in vsections)
			{
				if (section.Section.Start <= result.Row1)
				{
					var rowsThatExist = Math.Max(section.NumRecords*section.Stride, 1);
					result = new MatrixRange(result.Row1 + rowsThatExist, result.Column1, result.Row2 + rowsThatExist,
						result.Column2);
				}
				else if (section.Section.Start <= result.Row2)
				{
					var rowsThatExist = Math.Max(section.NumRecords*section.Stride, 1);
					result = new MatrixRange(result.Row1, result.Column1, result.Row2 + rowsThatExist, result.Column2);
				}
			}
			// Horizontal sections follow the same rule on columns: those starting at or before
			// Column1 shift both edges, those inside the range only widen Column2.
			foreach (var section in hsections)
			{
				if (section.Section.Start <= result.Column1)
				{
					var colsThatExist = Math.Max(section.NumRecords*section.Stride, 1);
					result = new MatrixRange(result.Row1, result.Column1 + colsThatExist, result.Row2,
						result.Column2 + colsThatExist);
				}
				else if (section.Section.Start <= result.Column2)
				{
					var colsThatExist = Math.Max(section.NumRecords*section.Stride, 1);
					result = new MatrixRange(result.Row1, result.Column1, result.Row2, result.Column2 + colsThatExist);
				}
			}
			return result;
		}

		public IEnumerable<LayedOutCell> FindCellsByBoundId(IUniformId id)
		{
			// Matrix cells are read from the cached list as is, without triggering a regeneration,
			// while positioned cells go through the lazy property.
			return VisiblePositionedCells.Concat<LayedOutCell>(_visibleMatrixCells).Where(cell => id.Matches(cell.ResolvedBindingId));
		}

		public bool ShowHiddenRowsAndColumns
		{
			get { return _rowColDimensions.ShowHiddenRowsAndColumns; }
			set { _rowColDimensions.ShowHiddenRowsAndColumns = value; }
		}

		public ISheetPresentation Sheet { get; set; }

		#region Cells

		public IEnumerable<LayedOutCell> VisibleCells
		{
			get { return VisibleMatrixCells.Concat<LayedOutCell>(VisiblePositionedCells); }
		}

		public IEnumerable<LayedOutBorder> VisibleBorders(bool forPrinting)
		{
			// When the sheet defines any explicit border lists, the generator builds borders from
			// the layout itself; otherwise it is given the distinct visible matrix cells.
			if (Sheet.TopBorders.Any() || Sheet.LeftBorders.Any() || Sheet.BottomBorders.Any() ||
			    Sheet.RightBorders.Any())
			{
				// _borderGenerator is created by the view-changed handler, which the constructor
				// also runs for the initial view.
				return _borderGenerator.GetBorders(this, forPrinting);
			}
			else
			{
				var allCells = VisibleMatrixCells.Distinct().ToList();
				return _borderGenerator.GetBorders(this, allCells, forPrinting);
			}
		}

		#endregion

		#region Graphics

		public IEnumerable<LayedOutGraphic> VisibleGraphics
		{
			// Recomputed on every read: visibility is tested against the current viewport each
			// time.
			get { return GetVisibleGraphicElements(); }
		}

		public IEnumerable<LayedOutGraphic> VisibleDynamicGraphics
		{
			get { return VisibleGraphics.Where(_graphicLayoutEngine.IsDynamicGraphic); }
		}

		public IEnumerable<LayedOutGraphic> AllGraphics
		{
			// Lays out every graphic on the sheet, ignoring the viewport.
			get { return Sheet.Graphics.Select(_graphicLayoutEngine.GetLayout); }
		}

		//Graphic images
		public IEnumerable<GraphicImageSheetItem> CustomGraphics { get; set; }

		#endregion

		#region Watermarks

		//Text watermarks
		public IEnumerable<LayedOutTextWatermark> Watermarks { get; set; }

		#endregion

		#endregion

		#region Additional fields, methods, and delegates ----------------------------------------------------------------

		/// <summary>
		///     Update the content of any dynamic graphic images being displayed based on the state of the current model
		///     calculation.
		/// </summary>
		public void UpdateDynamicGraphics()
		{
			_graphicLayoutEngine.UpdateDynamicGraphics();
		}

		/// <summary>
		///     Returns true if the graphics have been updated since last time they were asked.
		/// </summary>
		public bool ContainsChangedDynamicGraphics()
		{
			return _graphicLayoutEngine.ContainsChangedDynamicGraphics();
		}

		/// <summary>
		///     Given a cell, return the merged range
		/// </summary>
		/// <param name="viewPos"></param>
		/// <param name="isMerged"></param>
		public MatrixRange GetMergedRange(MatrixPos viewPos, out bool isMerged)
		{
			var cellInfo = base.GetVisibleCellInfo(viewPos);
			if (cellInfo == null)
			{
				isMerged = false;
				return viewPos.AsRange();
			}
			var presentationModelup = cellInfo.PresentationModelPosition;
			foreach (var range in Sheet.MergedRanges)
			{
				if (range.Contains(presentationModelup))
				{
					isMerged = true;
					return range.Offset(viewPos.Row - presentationModelup.Row, viewPos.Column - presentationModelup.Column);
				}
			}

			isMerged = false;
			return viewPos.AsRange();
		}

		public void DimensionsChanged(IMatrixLayoutDimensions dimensions)
		{
			OnViewChanged(false);
		}

		public ViewPosId GetViewPosIdFromPresentationPos(MatrixPos presentationModelPos, int recordNum = 0)
		{
			return _rowColDimensions.GetViewPosIdFromPresentationPos(presentationModelPos, recordNum);
		}

		/// <summary>
		/// Linear searches of the positioned rows and columns; a row or column id not found leaves
		/// that coordinate at 0.
		/// </summary>
		public MatrixPos ToViewMatrixPos(ViewPosId sheetElement)
		{
			var rowVal = 0;
			foreach (var row in PositionedRows)
			{
				if (row.Id.Equals(sheetElement.RowPos))
				{
					rowVal = row.RowNumber;
					break;
				}
			}
			var colVal = 0;
			foreach (var col in PositionedCols)
			{
				if (col.Id.Equals(sheetElement.ColPos))
				{
					colVal = col.ColumnNumber;
					break;
				}
			}
			return new MatrixPos(rowVal, colVal);
		}

		/// <summary>
		/// The positioned cell with that sheet id, or null when the id is not a positioned cell's.
		/// </summary>
		public IPositionedCellPresentation ToPositionedPos(ViewPosId sheetElement)
		{
			// Equality here is against the whole ViewPosId, not only its row and column indexes.
			return Sheet.PositionedCells.FirstOrDefault(c => c.SheetUniqueId.Equals(sheetElement));
		}

		public bool MatrixPosVisible(ViewPosId sheetElement)
		{
			// Rows and columns are matched on Index only; when none matches, FirstOrDefault yields
			// false, so the position counts as not visible.
			var rowVisible = (from positionedRow in PositionedRows where positionedRow.Id.Index == sheetElement.RowPos.Index select positionedRow.IsVisible).FirstOrDefault();
			var colVisible = (from positionedCol in PositionedCols where positionedCol.Id.Index == sheetElement.ColPos.Index select positionedCol.IsVisible).FirstOrDefault();
			return rowVisible && colVisible;
		}

		public bool IsRangeVisible(MatrixRange range)
		{
			// True only when the whole range lies inside the visible range.
			return VisibleRange.Contains(range);
		}

		public IMatrixCellPresentation GetMatrixCellPresentationFromViewPos(MatrixPos viewPos)
		{
			//Use the viewpos to find the current ViewPosId, then use the ViewPosId table presentationposition to lookup the true cell
			var viewPosId = GetViewPosId(viewPos);
			return Sheet.SpreadsheetCells.GetItem(viewPosId.PresentationModelPosition);
		}

		public IMatrixCellPresentation GetMatrixCellPresentationFromPresentationModelPos(
			MatrixPos presentationModelPos)
		{
			return Sheet.SpreadsheetCells.GetItem(presentationModelPos);
		}

		public LayedOutMatrixCell FindMatrixCellByKeyPos(ViewPosId keyPos)
		{
			return _visibleMatrixCells.FindItem(keyPos);
		}

		public void ResetLayout()
		{
			// Only marks the caches stale; the layout work happens on the next read of the cell
			// properties.
			_visibleMatrixCellsUpdateNeeded = true;
			_visiblePositionedCells = null;
		}

		public void Refresh()
		{
			// just force everything to be re-laid-out
			// this isn't very efficient, but it's acceptable.
			OnViewChanged(false);
		}

		public bool IsRowVisible(int row)
		{
			return GetRowColVisibility(MatrixAxis.Row, row);
		}

		public bool IsColVisible(int col)
		{
			return GetRowColVisibility(MatrixAxis.Col, col);
		}

		public bool GetRowColVisibility(MatrixAxis axis, int rowColIndex)
		{
			// The show-hidden flag overrides the resolver, making every row and column count as
			// visible.
			if (ShowHiddenRowsAndColumns)
			{
				return true;
			}
			return _rowColVisibilityResolver.GetIsVisible(axis, rowColIndex);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Runs on every view layout change, including the initial view from the constructor.
		/// </summary>
		private void IntegratedSheetLayoutViewChanged(object sender, ViewLayoutChangedArgs e)
		{
			if (_borderGenerator == null)
			{
				// The generator is created once and reused; only its viewport mapping is refreshed
				// each time.
				_borderGenerator = new BorderGenerator();
			}
			_borderGenerator.ViewportMapping = ViewportMapping;
			ResetLayout(); // changing the viewport forces us to re-generate all the cells.

			// and ask for all changes to the cells on the page...
			_matrixCellPresentationChanges.Inner = Sheet.MatrixCellChanges(new[] { VisibleRange });
		}

		#endregion

		#region Privates

		/// <summary>
		/// Lines test the rectangle spanned by their end points and text tests its position. An
		/// image anchored to a row and column (both above 0) is hidden if every row in its span or
		/// every column in its span is hidden; otherwise its adjusted position is set as a side
		/// effect and tested against the viewport. Any other graphic type throws
		/// NotSupportedException.
		/// </summary>
		private bool IsGraphicVisible(IGraphic graphic, RectDimension viewport, RowFormat[] rows, ColFormat[] cols)
		{
			switch (graphic.GraphicType)
			{
				case GraphicType.Line:
					var lineGraphic = graphic as ILineGraphic;
					var from = lineGraphic.From;
					var to = lineGraphic.To;
					// does the rectangle from from...to intersect the viewport?
					return viewport.IntersectsWith(RectDimension.Create(from, to));
				case GraphicType.Text:
					var textGraphic = graphic as ITextGraphic;
					return viewport.IntersectsWith(textGraphic.Position);
				case GraphicType.Image:
					var image = graphic as IImageGraphic;
					if (image.StartRow > 0 && image.StartCol > 0)
					{
						var hideImage = true;
						for (var r = image.StartRow; r <= image.EndRow; r++)
						{
							if (IsRowVisible(r))
							{
								hideImage = false;
								break;
							}
						}
						if (hideImage)
						{
							return false;
						}

						hideImage = true;
						for (var c = image.StartCol; c <= image.EndCol; c++)
						{
							if (IsColVisible(c))
							{
								hideImage = false;
								break;
							}
						}
						if (hideImage)
						{
							return false;
						}
					}
					SetAdjustedImagePosition(image, rows, cols);

					return viewport.IntersectsWith(image.AdjustedPosition);
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Moves the image up by the heights of hidden rows and left by the widths of hidden
		/// columns from 1 up to and including its start row and column. Example: start row 4 with
		/// rows 2 and 3 hidden at heights 15 and 20 moves Y up by 35. Arrays are zero-based, hence
		/// r - 1; unanchored images keep their top-left.
		/// </summary>
		private void SetAdjustedImagePosition(IImageGraphic image, RowFormat[] rows, ColFormat[] cols)
		{
			var x = image.TopLeft.X;
			var y = image.TopLeft.Y;
			Dimension width = image.Width;
			Dimension height = image.Height;

			if (image.StartRow != 0 && image.StartCol != 0)
			{
				for (var r = 1; r <= image.StartRow; r++)
				{
					if (!IsRowVisible(r))
					{
						y -= rows[r - 1].Height;
					}
				}

				for (var c = 1; c <= image.StartCol; c++)
				{
					if (!IsColVisible(c))
					{
						x -= cols[c - 1].Width;
					}
				}
			}

			image.AdjustedPosition = new RectDimension(x, y, width, height);
		}

		private IEnumerable<LayedOutGraphic> GetVisibleGraphicElements()
		{
			// Viewport, row and column sizes are converted at a fixed 96 dpi so they share units
			// with graphic positions.
			const int dpi = 96;
			var viewPortRect =
				ViewportMapping.ModelViewport.ToRect(dpi).ToDimensionedRect(dpi);
			// The span lists are flattened into per-index arrays, which SetAdjustedImagePosition
			// reads as rows[r - 1] and cols[c - 1].
			var rows = Sheet.RowFormats.Spans.RepeatItems(x => x.Length).Select(x => x.Value).ToArray();
			var cols = Sheet.ColFormats.Spans.RepeatItems(x => x.Length).Select(x => x.Value).ToArray();

			// Deferred: visibility tests, and so the adjusted image positions, run only when the
			// result is enumerated.
			var visibleGraphics = Sheet.Graphics.Where(g => IsGraphicVisible(g, viewPortRect, rows, cols));
			return visibleGraphics.Select(_graphicLayoutEngine.GetLayout);
		}

		private IEnumerable<LayedOutPositionedCell> GetVisiblePositionedCells()
		{
			// Positioned cells are tested against the device viewport, unlike graphics, which use
			// the model viewport.
			var viewPortRect =
				ViewportMapping.DeviceViewport.ToRect().ToDimensionedRect(96);
			var vispositions = Sheet.PositionedCells.Where(pc => pc.Position.IntersectsWith(viewPortRect));
			var calculator = new PositionedCellLayoutEngine(this, _calcModelAdaptor, _formattingServices);

			// Do is lazy, so bindings update only as the result is enumerated;
			// VisiblePositionedCells forces this once through ToList.
			return vispositions.Select(calculator.GetLayout).Do(cell => cell.UpdateBinding());
		}

		/// <summary>
		/// Null when the position is not visible or no presentation cell exists at the mapped model
		/// position.
		/// </summary>
		public MatrixCellPresentationCellInfo GetMatrixCell(MatrixPos pos)
		{
			var presentationPos = GetVisibleCellInfo(pos);
			if (presentationPos == null)
			{
				// this can happen, so we protect ourselves against it.
				return null;
			}
			var cell = Sheet.SpreadsheetCells.GetItem(presentationPos.PresentationModelPosition);
			return cell == null ? null : new MatrixCellPresentationCellInfo(presentationPos, cell);
		}

		private IEnumerable<MatrixCellPresentationCellInfo> GetMatrixCellsInRange(MatrixRange range)
		{
			return SelectVisiblePositionsInRange(range, ToMatrixCellPresentationCellInfo);
		}

		private IEnumerable<MatrixCellPresentationCellInfo> GetMatrixCellsInRow(MatrixRange position)
		{
			// An invalid range means the whole visible range; otherwise the rows of the given
			// range are taken from Column1 out to column 65536.
			var range = position.Invalid
				? VisibleRange
				: new MatrixRange(position.Row1, position.Column1, position.Row2, 65536);

			return (GetMatrixCellsInRange(range));
		}

		private MatrixCellPresentationCellInfo ToMatrixCellPresentationCellInfo(PositionedRow row,
			PositionedColumn col)
		{
			// The row and column id indexes serve as the presentation-model coordinates; empty
			// positions give null.
			var cell = Sheet.SpreadsheetCells.GetItem(MatrixPos.Create(row.Id.Index, col.Id.Index));
			return cell == null
				? null
				: new MatrixCellPresentationCellInfo(CreateVisibleCellInfo(row, col), cell);
		}

		/// <summary>
		/// Steps run in order: rows are generated into the list, the update is closed, then clip
		/// regions are computed in render space, centres set and bindings refreshed, before the
		/// non-trivial query is rebuilt and the stale flag cleared.
		/// </summary>
		private void GenerateVisibleMatrixCells()
		{
			lock (_lock)
			{
				_visibleMatrixCells.StartUpdate();
				var matrixCells = GetMatrixCellsInRange(VisibleRange);

				var rowLayoutEngine = new RowLayoutEngine(this, _calcModelAdaptor, matrixCells, VisibleRange,
					_formattingServices);
				// We can't just do our thing here because we need to pass the IDS.
				rowLayoutEngine.GenerateRows(VisibleRange.Row1, VisibleRange.Row2, _visibleMatrixCells);
				_visibleMatrixCells.FinishUpdate();

				// clipping is computed in renderspace
				RowLayoutEngine.SetClipRegions(this, _visibleMatrixCells, ViewportMapping);
				RowLayoutEngine.SetCenters(_visibleMatrixCells);
				_visibleMatrixCells.ForEach(cell => cell.UpdateBinding());

				GenerateNonTrivialVisibleCells();
				_visibleMatrixCellsUpdateNeeded = false;
			}
		}

		/// <summary>
		///     Update a single row of the visible matrix cells
		///     This was put in place to address a performance problem when workbooks have a large number of rows and the
		///     calcprocessor is updating cells *very* quickly.
		///     Cell1 is just an 'OR' of all the cell positions to be update in 'to' presentation space
		/// </summary>
		public void UpdateCellLayout(MatrixRange cell1)
		{
			lock (_lock)
			{
				_visibleMatrixCells.StartUpdate();
				var matrixCells = GetMatrixCellsInRow(cell1);

				var rowLayoutEngine = new RowLayoutEngine(this, _calcModelAdaptor, matrixCells, VisibleRange,
					_formattingServices);
				// We can't just do our thing here because we need to pass the IDS.
				rowLayoutEngine.GenerateRows(VisibleRange.Row1, VisibleRange.Row2, _visibleMatrixCells);
				_visibleMatrixCells.FinishUpdate();


				// clipping is computed in renderspace
				RowLayoutEngine.SetClipRegions(this, _visibleMatrixCells, ViewportMapping);
				RowLayoutEngine.SetCenters(_visibleMatrixCells);
				_visibleMatrixCells.ForEach(cell => cell.UpdateBinding());

				GenerateNonTrivialVisibleCells();
				_visibleMatrixCellsUpdateNeeded = false;
			}
		}

		/// <summary>
		/// Regenerates the matrix layout first if stale, then appends all visible positioned cells.
		/// </summary>
		public IEnumerable<LayedOutCell> NonTrivialVisibleCells
		{
			get
			{
				if (_visibleMatrixCellsUpdateNeeded)
				{
					GenerateVisibleMatrixCells();
				}
				return _nonTrivialVisibleCells.Concat<LayedOutCell>(VisiblePositionedCells);
			}
		}

		private void GenerateNonTrivialVisibleCells()
		{
			_nonTrivialVisibleCells = _visibleMatrixCells.Where(IsNonTrivial);
		}

		/// <summary>
		/// True for unbound cells with non-null formatted text and no fill pattern.
		/// </summary>
		private static bool IsSimpleStaticText(ICellPresentation presentation)
		{
			return presentation.BoundCellId == null
			       && presentation.GetFormattedText(false) != null
			       && presentation.CellFormat.PatternStyle == CellPatternStyle.None;
		}

		/// <summary>
		/// Checks run in order and the first match returns true. A cell that is not a button,
		/// checkbox or dropdown, not simple static text, unbound, white-backed, unpatterned and
		/// with null or empty text is trivial.
		/// </summary>
		private static bool IsNonTrivial(LayedOutMatrixCell c)
		{
			var presentationType = c.CellPresentation.PresentationTypeHint;
			if (presentationType == CellPresentationType.Button ||
			    presentationType == CellPresentationType.CheckBox || presentationType == CellPresentationType.Dropdown)
				return true;
			if (IsSimpleStaticText(c.CellPresentation))
				return true;
			if (c.BoundCell != null)
				return true;
			if (c.CellPresentation.CellFormat.PatternBackgroundColor != Color.White)
				return true;
			if (c.CellPresentation.CellFormat.PatternStyle != CellPatternStyle.None)
				return true;
			if (c.FormattedText != null)
			{
				if (c.FormattedText.Text != String.Empty)
					return true;
			}

			return false;
		}

		#endregion

		#region ISheetAdapter Members

		/// <summary>
		/// An iterator, so nothing is resolved until enumerated. Positioned cells are yielded
		/// before matrix cells; cells without a bound id, or whose id does not resolve, are
		/// skipped.
		/// </summary>
		public IEnumerable<IUniformId> GetPresentationLocationsForElement(INavigableByUniformId viewContext,
			IUniformId element)
		{
			foreach (var cell in Sheet.PositionedCells)
			{
				if (cell.BoundCellId != null)
				{
					var resolved = viewContext.ResolveId(cell.BoundCellId);
					if (resolved != null)
					{
						if (resolved.UniformId.Matches(element))
						{
							yield return cell.UniformId;
						}
					}
				}
			}
			foreach (var cell in Sheet.SpreadsheetCells.Items)
			{
				if (cell.BoundCellId != null)
				{
					var resolved = viewContext.ResolveId(cell.BoundCellId);
					if (resolved != null)
					{
						if (resolved.UniformId.Matches(element))
						{
							yield return cell.UniformId;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only FirstInList is handled, returning the view id of the first matrix cell or the
		/// default id when the sheet has none; every other flag throws ArgumentOutOfRangeException.
		/// </summary>
		public ViewPosId GetNextViewPosId(NextViewLocationFlags flags, ViewPosId priorLocation)
		{
			switch (flags)
			{
				case NextViewLocationFlags.FirstInList:
				{
					var first = Sheet.SpreadsheetCells.Items.FirstOrDefault();
					return first == null ? default(ViewPosId) : (GetViewPosIdFromPresentationPos(first.CellPosition));
				}
				case NextViewLocationFlags.LastInList:
				case NextViewLocationFlags.NextItem:
				case NextViewLocationFlags.PriorItem:
				case NextViewLocationFlags.LastItem:
				case NextViewLocationFlags.FirstItem:
				case NextViewLocationFlags.Unknown:
				default:
					throw new ArgumentOutOfRangeException("flags");
			}
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Supplies a fresh section cursor provider; the visibility resolver and formula evaluator
		/// may be left null.
		/// </summary>
		public static ISheetLayout Create(ISheetPresentation sheetPresentation,
			ICalcModelAdaptor calcModelAdaptor,
			IValueFormattingServices formattingServices,
			IRowColVisibilityResolver rowColVisibilityResolver = null,
			IContextAwareFormulaEvaluator formulaEvaluator = null)
		{
			return new SheetLayout(sheetPresentation, calcModelAdaptor, formattingServices,
				SheetSectionCursorProvider.Create(), rowColVisibilityResolver, formulaEvaluator);
		}

		/// <summary>
		/// Reads the presentation, calculation adaptor and formatting services from the view data
		/// source context and uses the default visibility resolver.
		/// </summary>
		public static ISheetLayout Create(ISheetViewDataSourceContext context, IContextAwareFormulaEvaluator formulaEvaluator)
		{
			return Create(context.SheetPresentation, context.CalcModelAdaptor, context.ValueFormattingServices,
				formulaEvaluator: formulaEvaluator);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Calling it again after the first time does nothing; managed resources are released only
		/// when disposing is true.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				// We always clear our row-column cache
				_rowColDimensions.Clear();
				
				// And then any current graphics and visual stuff
				_graphicLayoutEngine.Clear();
				_rowColVisibilityResolver.Dispose();
				_subscriptions.Dispose();
				_borderGenerator = null;
				// Detaches the cell-change stream so subscribers stop receiving sheet updates.
				_matrixCellPresentationChanges.Inner = null; 
				if (_visiblePositionedCells != null)
				{
					_visiblePositionedCells.Clear();
					_visiblePositionedCells = null;
				}
			}

			_disposed = true;
		}

		#endregion
	}
}
