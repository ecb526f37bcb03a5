/*
 * Turns the row heights and column widths of a sheet definition into laid-out spans and answers
 * cell, pixel and visibility queries from them. Each change to the sheet, scales or viewport
 * mapping ends in Relayout, which rebuilds the row and column lists, the dictionaries keyed by row
 * and column number, and the visible range as one unit. Viewport and scale changes go through
 * OnViewChanged, which LockView can hold back and then replay once. Every cell query reads the
 * dictionaries, so its answers describe the most recent layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Presentation.Layout
{
	/// <summary>
	/// Lays a grid of rows and columns (an <see cref="IMatrixLayoutDimensions"/>) out on a device:
	/// every row and column gets its model position and its pixel position through the viewport
	/// mapping (device = device viewport origin + scaled distance from the model viewport origin),
	/// and the rows and columns that meet the model viewport make the visible range. Pixel ends
	/// are inclusive, as in <see cref="PositionedRow"/>.
	/// </summary>
	public abstract class MatrixViewLayout : IMatrixViewLayout
	{
		/// <summary>
		/// Both scales start at this resolution until a dpi-taking SetViewportMapping or one of the
		/// scale setters replaces them.
		/// </summary>
		private const int DefaultDpi = 96;

		/// <summary>
		/// While null, Relayout produces empty lists, so every cell lookup misses.
		/// </summary>
		private IMatrixLayoutDimensions _sheet;
		private PixelScale _horizontalScale = PixelScale.Create(DefaultDpi);
		private PixelScale _verticalScale = PixelScale.Create(DefaultDpi);
		/// <summary>
		/// While null, ModelViewport and DeviceViewport fall back to a zero model rectangle and an
		/// empty device rectangle, and the conversions use their offsets.
		/// </summary>
		private IViewportMapping _viewportMapping;
		/// <summary>
		/// Relayout replaces these four collections instead of changing them, so a list obtained
		/// earlier from PositionedRows keeps the older layout.
		/// </summary>
		private List<PositionedRow> _positionedRows = new List<PositionedRow>();
		private List<PositionedColumn> _positionedCols = new List<PositionedColumn>();
		private Dictionary<int, PositionedRow> _rowsByNumber = new Dictionary<int, PositionedRow>();
		private Dictionary<int, PositionedColumn> _colsByNumber = new Dictionary<int, PositionedColumn>();
		/// <summary>
		/// Stays invalid until a layout finds a row and a column that meet the model viewport.
		/// </summary>
		private MatrixRange _visibleRange = MatrixRange.InvalidRange;
		private bool _lockView;
		/// <summary>
		/// Null means nothing is waiting; false means only model-viewport moves are waiting; true
		/// means a scale or mapping change is waiting.
		/// </summary>
		private bool? _pendingViewChange;

		protected MatrixViewLayout()
		{
			// This factor is passed to every sub-pixel conversion on both axes.
			SubPixelsPerPixel = 1;
		}

		public event EventHandler<ViewLayoutChangedArgs> ViewLayoutChanged;

		#region Scales and conversions

		public PixelScale VerticalScale
		{
			get { return _verticalScale; }
		}

		public PixelScale HorizontalScale
		{
			get { return _horizontalScale; }
		}

		public IViewportMapping ViewportMapping
		{
			get { return _viewportMapping; }
		}

		public int SubPixelsPerPixel { get; set; }

		private RectDimension ModelViewport
		{
			get { return _viewportMapping == null ? RectDimension.Create(Dimension.Zero, Dimension.Zero) : _viewportMapping.ModelViewport; }
		}

		private RectInt DeviceViewport
		{
			get { return _viewportMapping == null ? RectInt.Empty : _viewportMapping.DeviceViewport; }
		}

		public PointInt PositionToPixels(PointDimension point)
		{
			return new PointInt(HorizontalPositionToPixels(point.X), VerticalPositionToPixels(point.Y));
		}

		public int VerticalPositionToPixels(Dimension position)
		{
			// The position is measured from the model viewport's top and then shifted by the
			// device top; with device top 10 and model top at 2 units, a position of 5 units gives
			// 10 plus the pixels for 3 units.
			return DeviceViewport.Top + _verticalScale.DimensionToPixels(position - ModelViewport.Top);
		}

		public int VerticalSizeToPixels(Dimension height)
		{
			// Sizes are lengths, so, unlike positions, they get no viewport offset.
			return _verticalScale.DimensionToPixels(height);
		}

		public Dimension VerticalPixelsToSize(int heightInPixels)
		{
			return _verticalScale.PixelsToDimension(heightInPixels);
		}

		public int VerticalSizeToSubPixels(Dimension height)
		{
			return _verticalScale.DimensionToSubPixels(height, SubPixelsPerPixel);
		}

		public Dimension VerticalSubPixelsToSize(int heightInSubPixels)
		{
			return _verticalScale.SubPixelsToDimension(heightInSubPixels, SubPixelsPerPixel);
		}

		// Font sizes are heights, so they follow the vertical scale.
		public int FontPositionToPixels(Dimension position)
		{
			return VerticalPositionToPixels(position);
		}

		public int FontSizeToPixels(Dimension height)
		{
			return VerticalSizeToPixels(height);
		}

		public Dimension FontPixelsToSize(int heightInPixels)
		{
			return VerticalPixelsToSize(heightInPixels);
		}

		public int FontSizeToSubPixels(Dimension height)
		{
			return VerticalSizeToSubPixels(height);
		}

		public Dimension FontSubPixelsToSize(int heightInSubPixels)
		{
			return VerticalSubPixelsToSize(heightInSubPixels);
		}

		public int HorizontalPositionToPixels(Dimension position)
		{
			return DeviceViewport.Left + _horizontalScale.DimensionToPixels(position - ModelViewport.Left);
		}

		public int HorizontalSizeToPixels(Dimension width)
		{
			return _horizontalScale.DimensionToPixels(width);
		}

		public Dimension HorizontalPixelsToSize(int widthInPixels)
		{
			return _horizontalScale.PixelsToDimension(widthInPixels);
		}

		public int HorizontalSizeToSubPixels(Dimension width)
		{
			return _horizontalScale.DimensionToSubPixels(width, SubPixelsPerPixel);
		}

		public Dimension HorizontalSubPixelsToSize(int widthInSubPixels)
		{
			return _horizontalScale.SubPixelsToDimension(widthInSubPixels, SubPixelsPerPixel);
		}

		/// <summary>
		/// These unrounded variants feed the print locations, which keep fractional pixels.
		/// </summary>
		private double HorizontalPositionToDoublePixels(Dimension position)
		{
			return DeviceViewport.Left + _horizontalScale.DimensionToDoublePixels(position - ModelViewport.Left);
		}

		private double VerticalPositionToDoublePixels(Dimension position)
		{
			return DeviceViewport.Top + _verticalScale.DimensionToDoublePixels(position - ModelViewport.Top);
		}

		#endregion

		#region Spans

		/// <summary>
		/// Positions start at zero and add up the sizes in the order given; the end pixel is one
		/// less than the next span's start, so neighbouring columns never share a pixel: a column
		/// whose start and end convert to 20 and 50 covers pixels 20 to 49. A zero width makes the
		/// end pixel fall below the start, so no pixel hits that column.
		/// </summary>
		public IEnumerable<PositionedColumn> LayoutHorizontalSpans(IEnumerable<RowColDimension> lengths)
		{
			// The iterator is lazy, so it uses whatever mapping and scales are current when it is
			// enumerated; Relayout materialises it at once.
			var start = Dimension.Zero;
			foreach (var length in lengths)
			{
				var end = start + length.Size;
				yield return new PositionedColumn(start, end,
					HorizontalPositionToPixels(start), HorizontalPositionToPixels(end) - 1,
					length.RowColNumber, length.Id,
					HorizontalPositionToDoublePixels(start), HorizontalPositionToDoublePixels(end));
				start = end;
			}
		}

		public IEnumerable<PositionedRow> LayoutVerticalSpans(IEnumerable<RowColDimension> lengths)
		{
			var start = Dimension.Zero;
			foreach (var length in lengths)
			{
				var end = start + length.Size;
				yield return new PositionedRow(start, end,
					VerticalPositionToPixels(start), VerticalPositionToPixels(end) - 1,
					length.RowColNumber, length.Id,
					VerticalPositionToDoublePixels(start), VerticalPositionToDoublePixels(end));
				start = end;
			}
		}

		/// <summary>
		/// Every row of the sheet as laid out for the current viewport.
		/// </summary>
		public IList<PositionedRow> PositionedRows
		{
			get { return _positionedRows; }
		}

		/// <summary>
		/// Every column of the sheet as laid out for the current viewport.
		/// </summary>
		public IList<PositionedColumn> PositionedCols
		{
			get { return _positionedCols; }
		}

		#endregion

		#region Viewport

		/// <summary>
		/// Lays out again straight away but raises no ViewLayoutChanged and ignores LockView.
		/// </summary>
		public void SetSheetDefinition(IMatrixLayoutDimensions sheet)
		{
			_sheet = sheet;
			Relayout();
		}

		/// <summary>
		/// Lays the sheet out; with no viewport mapping yet, the viewport is the whole sheet at the
		/// current scales.
		/// </summary>
		protected void InitializeView()
		{
			// An existing mapping is kept; otherwise the sheet's total width and height map onto a
			// device rectangle at 0,0 of the same size in pixels.
			if (_viewportMapping == null)
			{
				var width = _sheet == null ? Dimension.Zero : _sheet.ColumnWidths.Aggregate(Dimension.Zero, (sum, c) => sum + c.Size);
				var height = _sheet == null ? Dimension.Zero : _sheet.RowHeights.Aggregate(Dimension.Zero, (sum, r) => sum + r.Size);
				_viewportMapping = new Mapping(RectDimension.Create(Dimension.Zero, Dimension.Zero, width, height),
					new RectInt(0, 0, _horizontalScale.DimensionToPixels(width), _verticalScale.DimensionToPixels(height)));
			}
			// Runs even when the mapping was kept, so the event still fires, or waits while the
			// view is locked.
			OnViewChanged(true);
		}

		public void SetViewportMapping(IViewportMapping view)
		{
			_viewportMapping = view;
			OnViewChanged(true);
		}

		public void SetViewportMapping(MatrixPos upperLeftCorner, int screenWidth, int screenHeight, int screenDpi)
		{
			// Both scales are set first because the model size below is converted from screen
			// pixels with them.
			_horizontalScale = PixelScale.Create(screenDpi);
			_verticalScale = PixelScale.Create(screenDpi);
			SetViewportMapping(upperLeftCorner, screenWidth, screenHeight);
		}

		public void SetViewportMapping(MatrixPos upperLeftCorner, int screenWidth, int screenHeight)
		{
			// The origin comes from the previous layout; a cell not laid out yet puts that axis at
			// zero.
			var origin = ModelOrigin(upperLeftCorner);
			_viewportMapping = new Mapping(
				RectDimension.Create(origin.Item1, origin.Item2, HorizontalPixelsToSize(screenWidth), VerticalPixelsToSize(screenHeight)),
				new RectInt(0, 0, screenWidth, screenHeight));
			OnViewChanged(true);
		}

		public void MoveModelViewport(MatrixPos upperLeftCorner)
		{
			// Only the origin changes; size and device rectangle are kept, so the change is
			// reported as a model-viewport move.
			var origin = ModelOrigin(upperLeftCorner);
			MoveModelViewport(origin.Item1, origin.Item2);
		}

		public void MoveModelViewport(Dimension left, Dimension top)
		{
			var model = ModelViewport;
			_viewportMapping = new Mapping(RectDimension.Create(left, top, model.Width, model.Height), DeviceViewport);
			OnViewChanged(false);
		}

		public void Resize(int width, int height)
		{
			var model = ModelViewport;
			var device = DeviceViewport;
			// Both origins stay; the model size is derived again from the new pixel size at the
			// current scales.
			_viewportMapping = new Mapping(
				RectDimension.Create(model.Left, model.Top, HorizontalPixelsToSize(width), VerticalPixelsToSize(height)),
				new RectInt(device.Left, device.Top, width, height));
			OnViewChanged(false);
		}

		public void SetHorizontalScale(PixelScale horizontalScale)
		{
			// The mapping itself is kept; only the conversion from model units to pixels changes.
			_horizontalScale = horizontalScale;
			OnViewChanged(true);
		}

		public void SetVerticalScale(PixelScale verticalScale)
		{
			_verticalScale = verticalScale;
			OnViewChanged(true);
		}

		public void SetScale(PixelScale verticalScale, PixelScale horizontalScale)
		{
			_verticalScale = verticalScale;
			_horizontalScale = horizontalScale;
			OnViewChanged(true);
		}

		/// <summary>
		/// The model position of a cell's top-left corner; a position off the sheet gives the
		/// sheet's origin on that axis.
		/// </summary>
		private Tuple<Dimension, Dimension> ModelOrigin(MatrixPos pos)
		{
			PositionedRow row;
			PositionedColumn col;
			// A missed lookup leaves the out value null, which the next line turns into zero.
			_rowsByNumber.TryGetValue(pos.Row, out row);
			_colsByNumber.TryGetValue(pos.Column, out col);
			return Tuple.Create(col == null ? Dimension.Zero : col.StartPosition, row == null ? Dimension.Zero : row.StartPosition);
		}

		/// <summary>
		/// While set, view changes wait; the last one runs when the view is unlocked.
		/// </summary>
		public bool LockView
		{
			get { return _lockView; }
			set
			{
				// The flag is cleared before the pending change is replayed, otherwise
				// OnViewChanged would defer it again; unlocking with nothing pending does nothing.
				_lockView = value;
				if (!value && _pendingViewChange.HasValue)
				{
					var scaleChanged = _pendingViewChange.Value;
					_pendingViewChange = null;
					OnViewChanged(scaleChanged);
				}
			}
		}

		/// <summary>
		/// Lays the rows and columns out again and tells the listeners; scaleChanged says the
		/// scale or the whole mapping changed rather than only the model viewport.
		/// </summary>
		public virtual void OnViewChanged(bool scaleChanged)
		{
			if (_lockView)
			{
				// A waiting scale change is never downgraded: Resize, then SetScale, then
				// MoveModelViewport leave true pending, so one replay reports the whole mapping as
				// changed.
				_pendingViewChange = (_pendingViewChange ?? false) || scaleChanged;
				return;
			}
			// Layout runs before the event so handlers already see the new positions.
			Relayout();
			// The local copy makes the null check and the call use the same delegate list.
			var handler = ViewLayoutChanged;
			if (handler != null)
			{
				handler(this, new ViewLayoutChangedArgs(scaleChanged ? ViewLayoutItemChanged.ViewportMapping : ViewLayoutItemChanged.ModelViewport));
			}
		}

		/// <summary>
		/// A duplicate row or column number keeps only the last span in its dictionary, while the
		/// lists keep both.
		/// </summary>
		private void Relayout()
		{
			if (_sheet == null)
			{
				_positionedRows = new List<PositionedRow>();
				_positionedCols = new List<PositionedColumn>();
			}
			else
			{
				_positionedRows = LayoutVerticalSpans(_sheet.RowHeights).ToList();
				_positionedCols = LayoutHorizontalSpans(_sheet.ColumnWidths).ToList();
			}
			_rowsByNumber = new Dictionary<int, PositionedRow>();
			foreach (var row in _positionedRows)
				_rowsByNumber[row.RowNumber] = row;
			_colsByNumber = new Dictionary<int, PositionedColumn>();
			foreach (var col in _positionedCols)
				_colsByNumber[col.ColumnNumber] = col;

			// Computed last because it reads the lists built above.
			_visibleRange = ComputeVisibleRange();
		}

		/// <summary>
		/// The comparisons are strict, so a span that only touches an edge is left out: with model
		/// top 10 and height 20, rows spanning 0–10 and 30–40 are out, while 10–20 and 25–35 are
		/// in. The range is the bounding box of the matching numbers.
		/// </summary>
		private MatrixRange ComputeVisibleRange()
		{
			var model = ModelViewport;
			var bottom = model.Top + model.Height;
			var right = model.Left + model.Width;
			var rows = _positionedRows.Where(r => r.EndPosition > model.Top && r.StartPosition < bottom).ToList();
			var cols = _positionedCols.Where(c => c.EndPosition > model.Left && c.StartPosition < right).ToList();
			if (rows.Count == 0 || cols.Count == 0)
				return MatrixRange.InvalidRange;
			return new MatrixRange(rows.Min(r => r.RowNumber), cols.Min(c => c.ColumnNumber), rows.Max(r => r.RowNumber), cols.Max(c => c.ColumnNumber));
		}

		public MatrixRange VisibleRange
		{
			get { return _visibleRange; }
		}

		#endregion

		#region Cells

		public MatrixPos ScreenPosToMatrixPos(PointInt positionInPixels)
		{
			// A linear scan that takes the first span whose inclusive pixel range holds the point;
			// missing either axis gives InvalidCell.
			var row = _positionedRows.FirstOrDefault(r => r.StartPixel <= positionInPixels.Y && positionInPixels.Y <= r.EndPixel);
			var col = _positionedCols.FirstOrDefault(c => c.StartPixel <= positionInPixels.X && positionInPixels.X <= c.EndPixel);
			if (row == null || col == null)
				return MatrixPos.InvalidCell;
			return new MatrixPos(row.RowNumber, col.ColumnNumber);
		}

		public RectInt MatrixPosToScreenLocation(MatrixPos position)
		{
			return MatrixRangeToScreenLocation(position.AsRange());
		}

		public RectDimension MatrixPosToModelDimensions(MatrixPos position)
		{
			return MatrixRangeToModelDimensions(position.AsRange());
		}

		/// <summary>
		/// Both rectangles are computed and one is dropped, so the screen and model results can
		/// never disagree.
		/// </summary>
		public RectInt MatrixRangeToScreenLocation(MatrixRange range)
		{
			RectInt screenPos;
			RectDimension modelPos;
			ComputeRangeLocation(range, out screenPos, out modelPos);
			return screenPos;
		}

		public RectDimension MatrixRangeToModelDimensions(MatrixRange range)
		{
			RectInt screenPos;
			RectDimension modelPos;
			ComputeRangeLocation(range, out screenPos, out modelPos);
			return modelPos;
		}

		public void ComputeCellLocation(MatrixPos pos, out RectInt screenPos, out RectDimension modelPos)
		{
			ComputeRangeLocation(pos.AsRange(), out screenPos, out modelPos);
		}

		/// <summary>
		/// Where a range prints: its rectangle in unrounded device pixels; empty when the range is
		/// not on the sheet.
		/// </summary>
		public RectFloat MatrixRangeToPrintLocation(MatrixRange range)
		{
			// All four corner rows and columns must be laid out. The width is end minus start with
			// no +1, because the unrounded end is the next span's start rather than an inclusive
			// last pixel.
			PositionedRow top, bottom;
			PositionedColumn left, right;
			if (!_rowsByNumber.TryGetValue(range.Row1, out top) || !_rowsByNumber.TryGetValue(range.Row2, out bottom)
				|| !_colsByNumber.TryGetValue(range.Column1, out left) || !_colsByNumber.TryGetValue(range.Column2, out right))
			{
				return new RectFloat(0, 0, 0, 0);
			}
			return new RectFloat((float)left.StartDoublePixel, (float)top.StartDoublePixel,
				(float)(right.EndDoublePixel - left.StartDoublePixel), (float)(bottom.EndDoublePixel - top.StartDoublePixel));
		}

		/// <summary>
		/// A range that is not on the sheet gives an empty screen rectangle and an invalid model
		/// rectangle.
		/// </summary>
		public void ComputeRangeLocation(MatrixRange range, out RectInt screenPos, out RectDimension modelPos)
		{
			PositionedRow top, bottom;
			PositionedColumn left, right;
			// A range with any corner outside the layout counts as off the sheet, even if the
			// other corners exist.
			if (!_rowsByNumber.TryGetValue(range.Row1, out top) || !_rowsByNumber.TryGetValue(range.Row2, out bottom)
				|| !_colsByNumber.TryGetValue(range.Column1, out left) || !_colsByNumber.TryGetValue(range.Column2, out right))
			{
				screenPos = RectInt.Empty;
				modelPos = RectDimension.Invalid;
				return;
			}

			// The +1 turns inclusive end pixels into sizes: start 20 and end 49 give a width of
			// 30.
			screenPos = new RectInt(left.StartPixel, top.StartPixel, right.EndPixel - left.StartPixel + 1, bottom.EndPixel - top.StartPixel + 1);
			modelPos = RectDimension.Create(left.StartPosition, top.StartPosition, right.EndPosition - left.StartPosition, bottom.EndPosition - top.StartPosition);
		}

		/// <summary>
		/// The id of the row and column at a view position.
		/// </summary>
		public ViewPosId GetViewPosId(MatrixPos viewPos)
		{
			PositionedRow row;
			PositionedColumn col;
			// A cell not in the layout gets the default id.
			if (!_rowsByNumber.TryGetValue(viewPos.Row, out row) || !_colsByNumber.TryGetValue(viewPos.Column, out col))
				return default(ViewPosId);
			return new ViewPosId(row.Id, col.Id);
		}

		public VisibleCellInfo GetVisibleCellInfo(MatrixPos viewPos)
		{
			PositionedRow row;
			PositionedColumn col;
			// A missing cell still returns an info that keeps the asked position, so callers can
			// tell which cell missed.
			if (!_rowsByNumber.TryGetValue(viewPos.Row, out row) || !_colsByNumber.TryGetValue(viewPos.Column, out col))
				return new VisibleCellInfo { Id = default(ViewPosId), ViewPosition = viewPos, ScreenLocation = RectInt.Empty, ModelDimensions = RectDimension.Invalid };
			return CreateVisibleCellInfo(row, col);
		}

		protected VisibleCellInfo CreateVisibleCellInfo(PositionedRow row, PositionedColumn col)
		{
			return new VisibleCellInfo
			{
				Id = new ViewPosId(row.Id, col.Id),
				ViewPosition = new MatrixPos(row.RowNumber, col.ColumnNumber),
				ScreenLocation = new RectInt(col.StartPixel, row.StartPixel, col.PixelWidth, row.PixelHeight),
				ModelDimensions = RectDimension.Create(col.StartPosition, row.StartPosition, col.Width, row.Height),
				PrintLocation = new RectFloat((float)col.StartDoublePixel, (float)row.StartDoublePixel, (float)col.DoublePixelWidth, (float)row.DoublePixelHeight),
			};
		}

		/// <summary>
		/// For each row and column of the range (view numbers), the selector's result; null results
		/// are skipped.
		/// </summary>
		protected IEnumerable<T> SelectVisiblePositionsInRange<T>(MatrixRange range, Func<PositionedRow, PositionedColumn, T> selector)
			where T : class
		{
			// Being lazy, this reads the lists current at enumeration; columns are filtered once
			// and reused for each row, giving row-major order.
			if (range.Invalid)
				yield break;
			var cols = _positionedCols.Where(c => c.ColumnNumber >= range.Column1 && c.ColumnNumber <= range.Column2).ToList();
			foreach (var row in _positionedRows.Where(r => r.RowNumber >= range.Row1 && r.RowNumber <= range.Row2))
			{
				foreach (var col in cols)
				{
					var item = selector(row, col);
					if (item != null)
						yield return item;
				}
			}
		}

		public IMatrix<VisibleCellInfo> AllCellLocations
		{
			// The range is recomputed on every access from the current lists, so the matrix
			// follows later relayouts; an empty axis gives 0 to -1, an empty span. Rows 1–5 and
			// columns 1–3 give 1,1 to 5,3.
			get { return new CellLocations(this, () => new MatrixRange(_positionedRows.Count == 0 ? 0 : _positionedRows.Min(r => r.RowNumber), _positionedCols.Count == 0 ? 0 : _positionedCols.Min(c => c.ColumnNumber), _positionedRows.Count == 0 ? -1 : _positionedRows.Max(r => r.RowNumber), _positionedCols.Count == 0 ? -1 : _positionedCols.Max(c => c.ColumnNumber))); }
		}

		public IMatrix<VisibleCellInfo> VisibleCellLocations
		{
			// The lambda reads the field on each access rather than capturing its current value,
			// so later relayouts show through.
			get { return new CellLocations(this, () => _visibleRange); }
		}

		#endregion

		/// <summary>
		/// A read-only matrix of the cell locations within a range of the layout.
		/// </summary>
		private sealed class CellLocations : MatrixAdapterBase<VisibleCellInfo>
		{
			private readonly MatrixViewLayout _layout;
			private readonly Func<MatrixRange> _range;

			public CellLocations(MatrixViewLayout layout, Func<MatrixRange> range)
			{
				_layout = layout;
				_range = range;
			}

			public override MatrixRange Range
			{
				get { return _range(); }
			}

			public override VisibleCellInfo GetItem(MatrixPos position)
			{
				// Outside the range gives null; inside it, a number missing from the layout still
				// yields an info with an empty screen rectangle.
				return Range.Contains(position) ? _layout.GetVisibleCellInfo(position) : null;
			}

			public override VisibleCellInfo GetOrCreateItem(MatrixPos position, out bool created)
			{
				// Locations are never created, so created is always false.
				created = false;
				return GetItem(position);
			}

			protected override void ClearItem(MatrixPos position)
			{
				// Locations come from the layout, so this matrix cannot be cleared.
				throw new NotSupportedException();
			}

			public override void Clear()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// A viewport mapping with any model and device rectangles.
		/// </summary>
		private sealed class Mapping : IViewportMapping
		{
			/// <summary>
			/// Immutable: each viewport change builds a new Mapping, so a mapping passed to
			/// SetViewportMapping is replaced by later moves and resizes, never modified.
			/// </summary>
			public Mapping(RectDimension modelViewport, RectInt deviceViewport)
			{
				ModelViewport = modelViewport;
				DeviceViewport = deviceViewport;
			}

			public RectDimension ModelViewport { get; private set; }

			public RectInt DeviceViewport { get; private set; }
		}
	}
}
