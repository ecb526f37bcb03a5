/*
 * Draws a sheet view model onto a WPF Canvas by rebuilding a collection of DrawingVisual children,
 * not by adding child elements. The DataContext is read as a SheetViewModel, and its
 * PropertyChanged events mark the canvas dirty and invalidate it. ArrangeOverride then either
 * resizes the model to the canvas size or, when the canvas is bound to a frozen pane, sizes the
 * canvas to that pane's row and column dimensions. OnRender runs only while _needsRender is set;
 * it clears the visuals and redraws the background, grid lines, cells, text blocks, borders,
 * lines, images and watermarks in that order, so later layers paint over earlier ones. Automation
 * exposes a text status dump and accepts commands wrapped in marker characters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Sollavo.Core;
using Sollavo.Core.Collections.Spans;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Properties;
using Sollavo.Core.Values;
using Sollavo.Runtime.Controls.TickMarks;
using Sollavo.Runtime.Notes;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.DesignTime;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using Orientation = System.Windows.Controls.Orientation;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Size = System.Windows.Size;

namespace Sollavo.Runtime.Controls.Design {
	public class ClientAppSheetCanvas : Canvas {
		/// <summary>
		/// When true, cell text shows the cell name instead of its display value, falling back to
		/// the display value when the name is blank.
		/// </summary>
		public static readonly DependencyProperty RenderCellNamesProperty = DependencyProperty.Register("RenderCellNames", typeof(bool), typeof(ClientAppSheetCanvas),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// When true, cell text wider than its clip rectangle is redrawn at a smaller font size;
		/// cells with OCR alignment are never shrunk.
		/// </summary>
		public static readonly DependencyProperty AutosizeCellsProperty = DependencyProperty.Register(nameof(AutosizeCells), typeof(bool), typeof(ClientAppSheetCanvas),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Lower bound for shrunk text: AutosizeText compares it with a size in points, while the
		/// layed-out chunk path compares it with a pixel em size.
		/// </summary>
		public static readonly DependencyProperty AutosizeMinimumSizeProperty =
			DependencyProperty.Register(nameof(AutosizeMinimumSize), typeof(double), typeof(ClientAppSheetCanvas),
				new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// -1 means this canvas shows the whole sheet and drives Model.Resize; 1 to 4 select which
		/// frozen-pane column and row sizes OnArrange applies to the canvas, and any other value
		/// leaves both at 0.
		/// </summary>
		public static readonly DependencyProperty FreezePaneIndexProperty = DependencyProperty.Register(nameof(FreezePaneIndex), typeof(int), typeof(ClientAppSheetCanvas),
			new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Keyed by model colour; the brushes stored here are frozen when created, so one instance
		/// can be reused across every visual of every pass.
		/// </summary>
		private readonly Dictionary<Presentation.Color, Brush> _brushCache = new Dictionary<Presentation.Color, Brush>();
		/// <summary>
		/// Exposed through the VisualChildrenCount and GetVisualChild overrides, so these drawings
		/// are the only children WPF sees, whatever the Canvas Children collection holds.
		/// </summary>
		private readonly VisualCollection _drawingVisualChildren;

		/// <summary>
		/// Set by an "InvalidateCell" notification; it makes the next frozen-pane OnArrange re-clip
		/// and re-render even when the pane size is unchanged, then it is cleared.
		/// </summary>
		private bool _invalidatedCell;
		/// <summary>
		/// A queued OnArrange. A newer arrange aborts it, and while it is pending OnRender skips
		/// drawing for models that do not handle scrolling.
		/// </summary>
		private DispatcherOperation _arrangeOp;

		public bool RenderCellNames {
			get => (bool) GetValue(RenderCellNamesProperty);
			set => SetValue(RenderCellNamesProperty, value);
		}

		public bool AutosizeCells {
			get => (bool) GetValue(AutosizeCellsProperty);
			set => SetValue(AutosizeCellsProperty, value);
		}

		public double AutosizeMinimumSize {
			get => (double)GetValue(AutosizeMinimumSizeProperty);
			set => SetValue(AutosizeMinimumSizeProperty, value);
		}

		/// <summary>
		/// True only when a model with freeze panes exists and this canvas is bound to a pane;
		/// ArrangeOverride then runs OnArrange synchronously.
		/// </summary>
		protected bool CanFreezePaneFilter => Model != null && Model.HasFreezePanes && FreezePaneIndex != -1;

		public int FreezePaneIndex {
			get => (int) GetValue(FreezePaneIndexProperty);
			set => SetValue(FreezePaneIndexProperty, value);
		}

		public Boolean ShowGridLines { get; set; }
		/// <summary>
		/// Set on the first real render and never cleared here, so FirstRenderCompleted publishes
		/// once unless a caller resets this flag.
		/// </summary>
		public Boolean IsFirstRenderCompleted { get; set; }
		public Subject<Object> FirstRenderCompleted { get; private set; }
		/// <summary>
		/// OnRender draws nothing unless this is set; OnArrange and dimension or view changes set
		/// it, and each render pass clears it before drawing.
		/// </summary>
		protected bool _needsRender;
		/// <summary>
		/// Set when OnArrange changes the size or invalidates, so that the arrange pass it triggers
		/// is let through once; without it each OnArrange would schedule another.
		/// </summary>
		private bool _arrangeOverrideCalledByOnArrange;
		/// <summary>
		/// True only while model subscriptions are being swapped; ArrangeOverride does nothing
		/// extra during that window.
		/// </summary>
		private bool _initializing;
		/// <summary>
		/// Set on a DataContext change so the next frozen-pane OnArrange clips and redraws even
		/// when the pane size matches the old one.
		/// </summary>
		private bool _isSwitchingSheetView;

		#region Initialization
		static ClientAppSheetCanvas() {
			// Lets theme styles be resolved for this type rather than for Canvas.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ClientAppSheetCanvas), new FrameworkPropertyMetadata(typeof(ClientAppSheetCanvas)));
		}

		public ClientAppSheetCanvas() {
			SnapsToDevicePixels = true;
			_drawingVisualChildren = new VisualCollection(this);
			// Base OnRender paints this white underneath the drawing visuals.
			Background = Brushes.White;
			DataContextChanged += OnDataContextChanged;
			FirstRenderCompleted = new Subject<Object>();
		}

		/// <summary>
		/// Moves the PropertyChanged subscription from the old model to the new one, so an old
		/// sheet can no longer invalidate this canvas.
		/// </summary>
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			_initializing = true;
			if (e.OldValue is INotifyPropertyChanged oldModel)
				oldModel.PropertyChanged -= OnModelPropertyChanged;
			if (e.NewValue is INotifyPropertyChanged newModel)
				newModel.PropertyChanged += OnModelPropertyChanged;
			_initializing = false;
			_isSwitchingSheetView = true;
			//force a full recalc and re-render
			_arrangeOverrideCalledByOnArrange = false;
			// Redrawing comes from the arrange pass this triggers, where OnArrange sets
			// _needsRender.
			InvalidateVisual();
		}


		/// <summary>
		/// Handles view model property changes.  Calculates only what's shown unless:
		/// cells, column widths or row heights change.
		/// </summary>
		private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// These two only invalidate; for the full-sheet canvas, drawing still happens because
			// the arrange pass that InvalidateVisual causes runs OnArrange, which sets
			// _needsRender.
			if (e.PropertyName == "ViewportMapping" || e.PropertyName == "HasBeenRecalculated") {
				InvalidateVisualInternal();
			} else if (e.PropertyName == "ActualDimension" || e.PropertyName == "ViewChanged") {
				// Dimension and view changes mark the canvas dirty directly, so the next OnRender
				// redraws even if the arrange pass leaves the flag alone.
				_needsRender = true;
				InvalidateVisualInternal();
			} else if (e.PropertyName == "InvalidateCell") {
				// Flag only, with no invalidation; it takes effect at the next frozen-pane
				// OnArrange.
				_invalidatedCell = true;
			}
		}

		private void InvalidateVisualInternal() {
			// Notifications may arrive off the UI thread; Dispatcher.Invoke marshals the call at
			// Render priority and blocks the caller until it has run.
			if (CheckAccess())
				InvalidateVisual();
			else
				Dispatcher.Invoke(DispatcherPriority.Render, new Action(InvalidateVisual));
		}
		#endregion

		#region Rendering
		/// <summary>
		/// Always returns the base arrange result; the real sizing work is done by OnArrange,
		/// either inline or through the dispatcher.
		/// </summary>
		protected override Size ArrangeOverride(Size arrangeSize) {
			if (Model == null ||
				Model.LockRender ||
				_initializing ||
				Visibility != Visibility.Visible) {
				return base.ArrangeOverride(arrangeSize);
			}

			// Consumes the flag, so exactly one arrange that follows OnArrange is skipped instead
			// of starting another resize.
			if (_arrangeOverrideCalledByOnArrange) {
				_arrangeOverrideCalledByOnArrange = false;
				return base.ArrangeOverride(arrangeSize);
			}

			// Only the latest size survives: several arranges inside one dispatcher cycle collapse
			// into a single OnArrange.
			if (_arrangeOp != null) {
				_arrangeOp.Abort();
			}
			// Frozen panes resize inline so their Width and Height settle within this layout pass;
			// the full sheet waits for Render priority with the captured size.
			if (CanFreezePaneFilter) {
				OnArrange(arrangeSize);
			} else {
				_arrangeOp = Dispatcher.BeginInvoke(
					new Action(() => OnArrange(arrangeSize)),
					DispatcherPriority.Render, null);
			}
			return base.ArrangeOverride(arrangeSize);
		}

		private void OnArrange(Size arrangeSize) {
			// Cleared first so OnRender no longer sees a pending arrange.
			_arrangeOp = null;
			if (Model == null || Model.LockRender) return;

			if (FreezePaneIndex == -1) {
				// Sizes are truncated to whole pixels, so an arrange width of 800.7 resizes the
				// model to 800.
				Model.Resize((int) arrangeSize.Width, (int) arrangeSize.Height);
				_arrangeOverrideCalledByOnArrange = true;

				_needsRender = true;
				InvalidateVisual();

				return;
			}

			// Frozen-pane path: pane sizes are refreshed before they are read.
			Model.RefreshFreezePanes();

			var width = 0.0;
			var height = 0.0;

			// For example, index 2 takes Column2Width with Row1Height, and index 3 takes
			// Column1Width with Row2Height.
			switch (FreezePaneIndex) {
				case 1:
					width = Model.Column1Width.Value;
					height = Model.Row1Height.Value;
					break;
				case 2:
					width = Model.Column2Width.Value;
					height = Model.Row1Height.Value;
					break;
				case 3:
					width = Model.Column1Width.Value;
					height = Model.Row2Height.Value;
					break;
				case 4:
					width = Model.Column2Width.Value;
					height = Model.Row2Height.Value;
					break;
			}

			var calculate = false;
			// Setting Width and Height starts another layout pass, so the skip flag is raised
			// before either assignment.
			if (width != Width || height != Height) {
				_arrangeOverrideCalledByOnArrange = true;
				calculate = true;
				Width = width;
				Height = height;
			}

			if (calculate || _invalidatedCell || _isSwitchingSheetView) {
				// The clip grows by the absolute render-transform offsets: with Width 300 and
				// OffsetX -50, the clip is 350 wide.
				Clip = new RectangleGeometry(new Rect(0, 0,
					Width + Math.Abs(RenderTransform.Value.OffsetX),
					Height + Math.Abs(RenderTransform.Value.OffsetY)));
				InvalidateVisual();
				_needsRender = true;
			}

			// Both one-shot flags are cleared whether or not a redraw was requested.
			_isSwitchingSheetView = false;
			_invalidatedCell = false;
		}

		/// <summary>
		/// Cached brushes are shared per colour; the uncached path builds a fresh brush on every
		/// call.
		/// </summary>
		private Brush GetBrush(Presentation.Color color, bool cacheBrush = true) {
			return !cacheBrush
				? CreateBrush(color, false)
				: _brushCache.GetOrAdd(color, c => CreateBrush(color, true));
		}

		/// <summary>
		/// A frozen brush is immutable and can be used from other threads; freezing happens when
		/// the brush allows it or when the caller asks.
		/// </summary>
		private static Brush CreateBrush(Presentation.Color color, bool freezeIfPossible, double opacity = 1.0) {
			var brush = new SolidColorBrush(color.ToWindowsMediaColor()) {
				Opacity = opacity
			};
			if (brush.CanFreeze || freezeIfPossible)
				brush.Freeze();
			return brush;
		}

		protected override int VisualChildrenCount {
			get { return _drawingVisualChildren.Count; }
		}

		protected override Visual GetVisualChild(int index) {
			if (index < 0 || index >= _drawingVisualChildren.Count) {
				throw new ArgumentOutOfRangeException("index");
			}
			return _drawingVisualChildren[index];
		}

		/// <summary>
		/// Each text block gets its own visual, clipped to the rectangle the resolver returns.
		/// </summary>
		private void RenderText(RectangleElement bounds, Func<Rect> clipResolver, Action<DrawingContext> textDrawer) {
			var visual = CreateRenderTextVisual(bounds, clipResolver, textDrawer);
			if (visual != null)
				_drawingVisualChildren.Add(visual);
		}

		private DrawingVisual CreateRenderTextVisual(RectangleElement bounds, Func<Rect> clipResolver, Action<DrawingContext> textDrawer) {
			var drawingVisual = new DrawingVisual();
			var dc = drawingVisual.RenderOpen();
			Rect rect;
			// A negative size gets a 10×10 clip at the top-left corner instead of calling the
			// resolver.
			if (bounds.Width < 0 || bounds.Height < 0) {
				rect = new Rect(bounds.Left, bounds.Top, 10, 10);
			} else {
				rect = clipResolver();
			}
			var clipRectangle = new RectangleGeometry(rect);
			dc.PushClip(clipRectangle);
			textDrawer(dc);
			dc.Pop();
			// The context must be closed before the visual holds the drawing.
			dc.Close();
			return drawingVisual;
		}

		/// <summary>
		/// Render a chunked text block on the Title, Footer, or User region.
		/// </summary>
		private void RenderTextBlockElementLines(DrawingContext dc, TextBlockElement textCell) {
			// Only a block with one line whose line has a single chunk gets its Y recomputed from
			// the vertical alignment.
			var singleLine = textCell.Lines.Count == 1;
			foreach (var cellLine in textCell.Lines) {
				Dictionary<TextChunkElement, FormattedText> lines;
				GenerateFormattedTextChunks(cellLine, out lines);

				if (lines.Count == 0)
					continue;

				// Chunks share a baseline: with minTextY 100, the largest baseline 14 and a chunk
				// baseline of 10, that chunk is drawn at Y 104.
				var maxBaseline = lines.Values.Max(x => x.Baseline);
				var minTextY = lines.Keys.Min(x => x.TextY);

				foreach (var item in lines) {
					var textChunk = item.Key;
					var text = item.Value;

					if (singleLine && lines.Count() == 1) {
						var baselineDiff = GetY(textCell.TextClipRect, textCell.OcrAligned, textCell.VAlign, text);
						// This writes TextY back into the element, so the adjusted position
						// persists after this pass.
						textChunk.TextY = textCell.Top + baselineDiff;
					}
					if (maxBaseline > text.Baseline) {
						textChunk.TextY = minTextY + maxBaseline - text.Baseline;
					}

					dc.DrawText(text, new Point(textChunk.TextX, textChunk.TextY));
				}
			}
		}

		/// <summary>
		/// For each chunk, the corrected font size is scaled to pixels, the device print location
		/// is stored on the chunk as a side effect, and a FormattedText is built.
		/// </summary>
		private void RenderLayedOutTextBlockLines(DrawingContext dc, LayedOutTextBlock textBlock, Boolean useFormattedTextCache = true) {
			foreach (var cellLine in textBlock.Lines) {
				var lines = new List<KeyValuePair<LayedOutTextChunk, FormattedText>>();
				foreach (var chunk in cellLine.Chunks) {
					var value = chunk.Text;
					var format = chunk.Format;
					var scale = Model.SheetLayout.HorizontalScale;
					var fontSize = format.ResolveFontIssuesAndGetCorrectedSize();
					var emSize = scale.DimensionToDoublePixels(Dimension.FromWpf(fontSize));

					chunk.PrintLocation = Model.ViewportMapping.ToDevicePrecise(chunk.DrawPos);

					var text = format.CreateFormattedText(value, emSize,
						GetBrush(format.TextColor), TextFormattingMode.Ideal, useFormattedTextCache);

					lines.Add(KeyValuePair.Create(chunk, text));
				}

				// Max throws on an empty sequence, so every laid-out line here is expected to have
				// at least one chunk.
				var maxBaseline = lines.Select(p => p.Value).Max(x => x.Baseline);
				var minTextY = lines.Select(p => p.Key).Min(x => x.ScreenLocation.Y);

				foreach (var item in lines) {
					var textChunk = item.Key;
					var text = item.Value;

					var screenLocationX = textChunk.ScreenLocation.X;
					double screenLocationY = textChunk.ScreenLocation.Y;

					if (maxBaseline > text.Baseline) {
						screenLocationY = minTextY + maxBaseline - text.Baseline;
					}

					var point = new Point(screenLocationX, screenLocationY);

					dc.DrawText(text, point);
				}
			}
		}
		/// <summary>
		/// Autosize variant: chunk boxes are first fitted to the clipping rectangle, and if any
		/// chunk overflows its box, every chunk on that line is rebuilt at the smallest shrunk
		/// size.
		/// </summary>
		private void RenderLayedOutTextBlockLines(DrawingContext dc, LayedOutTextBlock textBlock, AutosizeTextAttributes autosizeAttributes, Boolean useFormattedTextCache = true) {
			foreach (var cellLine in textBlock.Lines) {
				var lines = new List<KeyValuePair<LayedOutTextChunk, FormattedText>>();
				var layedOutTextChunks = cellLine.Chunks.ToArray();
				AutosizePrePositionTextChunks(layedOutTextChunks, autosizeAttributes);
				var minFontSize = Double.MaxValue;
				var scaleNeeded = false;
				foreach (var chunk in layedOutTextChunks) {
					var value = chunk.Text;
					var format = chunk.Format;
					var scale = Model.SheetLayout.HorizontalScale;
					var fontSize = format.ResolveFontIssuesAndGetCorrectedSize();
					var emSize = scale.DimensionToDoublePixels(Dimension.FromWpf(fontSize));

					chunk.PrintLocation = Model.ViewportMapping.ToDevicePrecise(chunk.DrawPos);

					var text = format.CreateFormattedText(value, emSize,
						GetBrush(format.TextColor), TextFormattingMode.Ideal, useFormattedTextCache);
					//Autosize
					var chunkWidth = scale.DimensionToDoublePixels(chunk.BoundingRect.Width);
					// For example, a 16px em size with an 80px box and 100px of text becomes
					// 12.8px, raised to AutosizeMinimumSize if it falls below it.
					if (text.Width > chunkWidth) {
						scaleNeeded = true;
						emSize *= chunkWidth / text.Width;
						if (emSize < AutosizeMinimumSize) {
							emSize = AutosizeMinimumSize;
						}
						if (emSize < minFontSize) {
							minFontSize = emSize;
						}
					} else {
						// Chunks that fit are kept as built; if any chunk needs scaling, this list
						// is replaced below.
						lines.Add(KeyValuePair.Create(chunk, text));
					}
				}
				if (scaleNeeded) {
					// Rebuilding all chunks at minFontSize keeps one uniform size across the line
					// rather than mixing shrunk and unshrunk chunks.
					lines.Clear();
					lines.AddRange(layedOutTextChunks.Select(chunk => new {
						chunk,
						ft = chunk.Format.CreateFormattedText(chunk.Text, minFontSize,
						GetBrush(chunk.Format.TextColor), TextFormattingMode.Ideal, useFormattedTextCache)
					}).Select(a => KeyValuePair.Create(a.chunk, a.ft)));
				}

				var maxBaseline = lines.Select(p => p.Value).Max(x => x.Baseline);
				var minTextY = lines.Select(p => p.Key).Min(x => x.ScreenLocation.Y);

				foreach (var item in lines) {
					var textChunk = item.Key;
					var text = item.Value;

					var screenLocationX = textChunk.ScreenLocation.X;
					double screenLocationY = textChunk.ScreenLocation.Y;

					if (maxBaseline > text.Baseline) {
						screenLocationY = minTextY + maxBaseline - text.Baseline;
					}

					var point = new Point(screenLocationX, screenLocationY);

					dc.DrawText(text, point);
				}
			}
		}
		/// <summary>
		/// Mutates the chunks in place: boxes sticking out of the clip are trimmed, and a chunk
		/// overlapping its predecessor is moved to start at that predecessor's right edge and
		/// capped to the gap before the next chunk or before the clip's right side.
		/// </summary>
		private void AutosizePrePositionTextChunks(LayedOutTextChunk[] chunks, AutosizeTextAttributes autosizeAttributes) {
			if (chunks == null || chunks.Length == 0) {
				return;
			}

			for (var i = 0; i < chunks.Length; i++) {
				if (!autosizeAttributes.ClippingRect.Contains(chunks[i].BoundingRect)) {
					//Adjust left and width
					if (chunks[i].DrawPos.X < autosizeAttributes.ClippingRect.Left) {
						// For example, with the clip starting at 0, a chunk at -10 that is 50 wide
						// becomes 40 wide and starts at 0.
						chunks[i].BoundingRect.Width -= autosizeAttributes.ClippingRect.Left - chunks[i].DrawPos.X;
						chunks[i].DrawPos.X = autosizeAttributes.ClippingRect.Left;
						chunks[i].BoundingRect.Left = chunks[i].DrawPos.X;
					}
					if (chunks[i].BoundingRect.Right() > autosizeAttributes.ClippingRect.Right()) {
						chunks[i].BoundingRect.Width -= chunks[i].BoundingRect.Right() - autosizeAttributes.ClippingRect.Right();
					}
				}
				if (i + 1 < chunks.Length && chunks[i].BoundingRect.IntersectsWith(chunks[i + 1].BoundingRect)) {
					//Combined Width must be less than or equal to portion of this.
					chunks[i+1].BoundingRect.Left = chunks[i].BoundingRect.Right();
					chunks[i+1].DrawPos.X = chunks[i+1].BoundingRect.Left;

					if (i + 2 < chunks.Length) {
						Dimension maxWidth = chunks[i + 2].BoundingRect.Left - chunks[i + 1].BoundingRect.Left;
						if (chunks[i + 1].BoundingRect.Width > maxWidth) {
							chunks[i + 1].BoundingRect.Width = maxWidth;
						}
					} else {
						Dimension maxWidth = autosizeAttributes.ClippingRect.Right() - chunks[i + 1].BoundingRect.Left;
						if (chunks[i + 1].BoundingRect.Width > maxWidth) {
							chunks[i + 1].BoundingRect.Width = maxWidth;
						}
					}
				}
			}
		}
		/// <summary>
		/// Builds one FormattedText per chunk without the formatted-text cache; duplicate chunk
		/// keys and null results are skipped.
		/// </summary>
		private void GenerateFormattedTextChunks(TextLineElement line, out System.Collections.Generic.Dictionary<TextChunkElement, FormattedText> chunks){
			chunks = new System.Collections.Generic.Dictionary<TextChunkElement, FormattedText>();
			foreach (var textChunk in line.Chunks) {
				var format = textChunk.Format;
				var fontSize = format.ResolveFontIssuesAndGetCorrectedSize();
				var scale = Model.SheetLayout.HorizontalScale;
				// A chunk containing this text, case-insensitively, empties the whole line while
				// hidden rows and columns are not shown, so the caller skips that line.
				if (textChunk.Text.ContainsIgnoreCase("HIDEATX") && !Model.ShowHiddenRowsAndColumns) {
					chunks = new Dictionary<TextChunkElement, FormattedText>();
					return;
				}
				var emSize = scale.DimensionToDoublePixels(Dimension.FromWpf(fontSize));
				var text = format.CreateFormattedText(textChunk.Text, emSize,
					GetBrush(format.TextColor), TextFormattingMode.Ideal, false);
				if (text != null && !chunks.ContainsKey(textChunk))
					chunks.Add(textChunk, text);
			}
		}

		/// <summary>
		/// Each block draws through RenderTextBlockElementLines inside a visual clipped to its
		/// TextClipRect.
		/// </summary>
		private void RenderTextBlocks(IEnumerable<TextBlockElement> textCells) {
			var blocks = textCells.ToArray();
			for (var i = 0; i < blocks.Length; i++) {
				var cell = blocks[i];
				RenderText(cell, () => cell.TextClipRect,
					dc => {
						RenderTextBlockElementLines(dc, cell);
					});
			}
		}

		/// <summary>
		/// Every border becomes a filled rectangle without a pen, and all of them share a single
		/// visual.
		/// </summary>
		private void RenderBorders(IEnumerable<BorderElement> borders) {
			var borderVisual = new DrawingVisual();

			using (var drawingContext = borderVisual.RenderOpen()) {
				foreach (var border in borders) {
					//We have to freeze the color here because these actual cell borders are going to be re-used across different drawingVisuals and you can't use the same brush across THREADS.
					var brush = GetBrush(border.Color, true);

					var borderRectangle = new Rect(border.Left, border.Top, border.Width, border.Height);
					drawingContext.DrawRectangle(brush, null, borderRectangle);
				}
			}
			_drawingVisualChildren.Add(borderVisual);
		}

		//Render the cell background.
		private void RenderCellBackground(CellElement cell) {
			// Each cell background, note marker and tick mark is drawn into its own visual.
			var drawingVisual = new DrawingVisual();

			using (var dc = drawingVisual.RenderOpen()) {
				Rect cellRect;
				// A negative size is drawn as a 10×10 red square, and the method returns early,
				// skipping the note marker and tick mark.
				if (cell.Width < 0 || cell.Height < 0) {
					cellRect = new Rect(cell.Left, cell.Top, 10, 10);
					dc.DrawRectangle(Brushes.Red, null, cellRect);
					_drawingVisualChildren.Add(drawingVisual);
					return;
				} else {
					cellRect = new Rect(cell.Left, cell.Top, cell.Width, cell.Height);
				}

				//This rule allows applying colors to cells following a user defined rule.
				var colorRule = Model.CellColorRule;
				// The rule's colour is painted when there is one; otherwise the cell's own
				// background is used.
				var brush = colorRule?.GetCellColor(cell) ?? cell.Background;
				if (brush != null) {
					brush.Freeze();
					dc.DrawRectangle(brush, null, cellRect);
				}

				//Show a indicator that a cell has a metadata note attached.  
				//We don't apply a valuechange comment because the data is received out of sync from the model so the boundcell doesn't reflect the actual change.
				if (((IHasMetadata)cell.BoundCell).HasNoteMetadata()){
					// The triangle's legs are 40% of the cell height: a 20px-tall cell gets an 8px
					// triangle in its top-right corner.
					var cellHeight = (cellRect.Bottom - cellRect.Top) * 0.4;
					var start = new Point(cellRect.Right - cellHeight, cellRect.Top);
					var edge = new[] {
						new LineSegment(new Point(cellRect.Right, cellRect.Top + cellHeight), true),
						new LineSegment(new Point(cellRect.Right, cellRect.Top), true)
					};
					var path = new PathFigure(start, edge, true);
					var triangle = new PathGeometry(new[] { path });
					dc.DrawGeometry(Brushes.Red, null, triangle);
				}

				// The image is drawn at the position that the cell element itself reports.
				var img = cell.BoundCell?.GetTickMarkImage();
				if (img != null){
					dc?.DrawImage(img, cell.GetTickMarkPosition());
				}

			}

			_drawingVisualChildren.Add(drawingVisual);
		}
		
		/// <summary>
		/// Get the relative Y for the vertical alignment specified.
		/// </summary>
		private double GetY(Rect rect, bool ocrAlign, VerticalAlignment vAlign, FormattedText ft) {
			var baselineDiff = 0.0;
			switch (vAlign) {
				case VerticalAlignment.Top:
					baselineDiff = 1;
					break;
				case VerticalAlignment.Center:
					baselineDiff = rect.Height / 2 - ft.Height / 2;
					break;
				case VerticalAlignment.Bottom:
					baselineDiff = rect.Height - ft.Height - 1;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			//Overflow if top alignment
			if (ft.Height + baselineDiff > rect.Height && vAlign != VerticalAlignment.Center) {
				baselineDiff = rect.Height - ft.Height - 1;
			}
			return baselineDiff;
		}
		
		//Render the cell value.
		private void RenderCellText(CellElement cell) {
			var drawingVisual = CreateRenderCellTextVisual(cell);
			if (drawingVisual != null)
				_drawingVisualChildren.Add(drawingVisual);
		}

		/// <summary>
		/// Rich text, meaning formatting actions or more than one span, goes to the layout path;
		/// everything else is one FormattedText drawn inside the cell's text clip.
		/// </summary>
		public DrawingVisual CreateRenderCellTextVisual(CellElement cell) {
			if (cell.LayedOutText?.FormattedText != null)
				if (cell.LayedOutText.FormattedText.FormattingActions != null ||
					cell.LayedOutText.FormattedText.Formatting.SpanCount > 1)
					return CreateRenderSpecialFormattedTextVisual(cell);

			#region Simple Cell Text Renderer
			var cellText = RenderCellNames ? cell.GetCellName() : cell.DisplayValue;

			// A blank name falls back to the display value, while a blank value with names off
			// draws nothing.
			if (string.IsNullOrWhiteSpace(cellText)) {
				if (!RenderCellNames) {
					return null;
				}

				cellText = cell.DisplayValue;

				if (cellText.IsNullOrWhiteSpace())
					return null;
			}

			var drawingVisual = new DrawingVisual();

			using (var dc = drawingVisual.RenderOpen()) {
				Rect cellRect;
				if (cell.Width < 0 || cell.Height < 0) {
					cellRect = new Rect(cell.Left, cell.Top, 10, 10);
				} else {
					cellRect = new Rect(cell.Left, cell.Top, cell.Width, cell.Height);
				}

				var cellValue = cell.Value;

				var valign = cell.CellPresentation.CellFormat.VerticalAlignment;
				var format = cell.CellPresentation.TextFormat;
				// Estimated cells are shown in italics.
				if (Model.IsEstimated(cell)) {
					format = format.WithItalic(true);
				}
				var ocrAlign = cell.CellPresentation.CellFormat.OcrAlignment;
				var scale = Model.SheetLayout.HorizontalScale;
				var fontSize = Dimension.FromWpf(format.ResolveFontIssuesAndGetCorrectedSize());
				var emSize = scale.DimensionToDoublePixels(fontSize);
				var ft = format.CreateFormattedText(cellText, emSize,
					GetBrush(format.TextColor));
				// Shrinking is attempted only when the text overflows its clip rectangle.
				if (AutosizeCells && !ocrAlign) {
					if (ft.Width > cell.TextClipRect.Width) {
						AutosizeText(cellText, cell, fontSize, format, ref ft);
					}
				}

				// Width is captured before the alignment is set, because alignment changes how
				// DrawText uses the origin: Right treats X as the right edge and Center as the
				// midpoint.
				double textWidth = ft.Width;
				// Alignment depends on the bound value's variant, using an empty string when there
				// is no bound element.
				ft.TextAlignment = cell.CellPresentation
					.TextAlignmentForPresentation(cell.BoundElement == null ? Variant.EmptyString : cell.BoundElement.Value.Variant);

				if (RenderCellNames) {
					// text box dimensions are not available in Format Mode on all sheets and cells yet. For now, change clip rect to the cell dimensions.
					if (cell.TextClipRect.Height == 0 || cell.TextClipRect.Width == 0) {
						// This writes back into the cell, so the enlarged clip persists after this
						// call.
						cell.TextClipRect = new Rect(cell.Left, cell.Top, cell.Width, cell.Height);
					}
				}

				if (ocrAlign) {
					cell.TextClipRect.Inflate(1, 0);
				}
				var clipRectangle = new RectangleGeometry(cell.TextClipRect);
				dc.PushClip(clipRectangle);

				Point location;

				// The vertical offset is measured against the cell rectangle, not the text clip.
				var baselineDiff = GetY(cellRect, ocrAlign, valign, ft);

				if (ocrAlign) {
					switch (ft.TextAlignment) {
						case TextAlignment.Left:
							location = new Point(cellRect.Left, cellRect.Top + baselineDiff);
							break;
						case TextAlignment.Right:
							location = new Point(cellRect.Right, cellRect.Top + baselineDiff);
							break;
						case TextAlignment.Center:
							location = new Point(cellRect.Left + cellRect.Width / 2, cellRect.Top + baselineDiff);
							break;
						case TextAlignment.Justify:
						default:
							location = new Point(cellRect.Left,cellRect.Top + baselineDiff);
							break;
					}
				} else {
					// Overflowing non-numeric text is re-rendered through the layout path, and
					// this visual is discarded; numeric text and cell-name mode stay here and are
					// clipped.
					if (textWidth > cell.TextClipRect.Width) {
						var alphanumericCheck = true;
						if (cell.BoundCell != null && cell.BoundCell.Value != null && cell.BoundCell.Value.IsNumeric) {
							alphanumericCheck = false;
						}

						if (alphanumericCheck && !RenderCellNames) {
							return CreateRenderSpecialFormattedTextVisual(cell);
						}
					}
					switch (ft.TextAlignment) {
						case TextAlignment.Left:
							// There is 2px of padding on the left and 3px on the right.
							location = Point.Add(cellRect.TopLeft, new Vector(2, baselineDiff));
							break;
						case TextAlignment.Right:
							location = Point.Add(cellRect.TopRight, new Vector(-3, baselineDiff));
							break;
						case TextAlignment.Center:
							location = Point.Add(cellRect.TopLeft, new Vector(cellRect.Width / 2, baselineDiff));
							break;
						case TextAlignment.Justify:
							location = Point.Add(cellRect.TopLeft, new Vector(2, baselineDiff));
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}

				// Moves the origin left by the width of trailing whitespace: text 14px wide that
				// is 20px with trailing spaces shifts 6px.
				if (ft.TextAlignment != TextAlignment.Left)
					location.Offset(-(ft.WidthIncludingTrailingWhitespace - textWidth), 0);

				//Hard coded, zero-value attribute is overridden to be right-aligned for numeric cells
				if (ft.TextAlignment != TextAlignment.Right) {
					// For example, a cell whose right edge is at 200 draws a hard-coded zero with
					// its origin at x 190.
					if (Model.IsHardCodedZero(cell)) {
						location = Point.Add(cellRect.TopRight, new Vector(-10, baselineDiff));
					}
				}

				dc.DrawText(ft, location);
			}
			#endregion

			return drawingVisual;
		}

		/// <summary>
		/// For locked or unlocked cells, if trimming trailing filler makes the text fit at its
		/// original size, ft is left unchanged and clipping hides the overflow. Otherwise the size
		/// scales by clip width over text width: 10pt with a 60px clip and 80px of text gives
		/// 7.5pt, floored at AutosizeMinimumSize.
		/// </summary>
		private void AutosizeText(String value, CellElement cell, Dimension fontSize, TextFormat format, ref FormattedText ft) {
			if (cell.CellPresentation.LockState == CellPresentationLockState.Locked ||
				cell.CellPresentation.LockState == CellPresentationLockState.Unlocked) {

				string revisedValue = TrimDots(value);
				if (revisedValue.Length < value.Length) {
					var revisedFontSize = Model.SheetLayout.HorizontalScale.DimensionToDoublePixels(fontSize);
					var revisedFt = format.CreateFormattedText(revisedValue, revisedFontSize,
						GetBrush(format.TextColor));
					if (revisedFt.Width <= cell.TextClipRect.Width) {
						return;
					}
				}
			}

			var autoSize = fontSize.Points * cell.TextClipRect.Width / ft.Width;
			if (autoSize < AutosizeMinimumSize) {
				autoSize = AutosizeMinimumSize;
			}
			var autoSizeDimension = Dimension.FromPoints(autoSize);
			var scale = Model.SheetLayout.HorizontalScale;
			var newEmSize = scale.DimensionToDoublePixels(autoSizeDimension);
			ft = format.CreateFormattedText(value, newEmSize,
				GetBrush(format.TextColor));
		}

		/// <summary>
		/// The trailing characters that count as filler.
		/// </summary>
		static readonly char[] m_DotChars = new char[] { ' ', '.', '-', '_' };
		static readonly char[] m_Spaces = new char[] { ' ' };

		/// <summary>
		/// Returns the filler-trimmed text only when it is shorter than trimming spaces alone would
		/// give: "Total....." becomes "Total", while "Total   " and "abc" come back unchanged.
		/// </summary>
		public static string TrimDots(string inputText) {
			string s = inputText.TrimEnd(m_Spaces);
			string v = inputText.TrimEnd(m_DotChars);

			if (v.Length < s.Length) {
				return v;
			}

			return inputText;
		}

		private DrawingVisual CreateRenderSpecialFormattedTextVisual(CellElement cell) {
			// The cell's text is laid out as a block first; both branches then clip to the cell's
			// TextClipRect.
			var layedOutBlock = Model.LayoutTextBlock(cell.LayedOutText, false);
			if (AutosizeCells && !cell.CellPresentation.CellFormat.OcrAlignment) {
				var autosizeAttributes = new AutosizeTextAttributes() {
					Alignment = cell.CellFormat.HorizontalAlignment,
					AutosizeEnabled = AutosizeCells && cell.CellPresentation.LockState != CellPresentationLockState.Unlocked,
					ClippingRect = layedOutBlock.ClippingRect
				};

				return CreateRenderTextVisual(cell, () => cell.TextClipRect,
					dc => {
						RenderLayedOutTextBlockLines(dc, layedOutBlock, autosizeAttributes, false);
					});
			} else {
				return CreateRenderTextVisual(cell, () => cell.TextClipRect,
					dc => {
						RenderLayedOutTextBlockLines(dc, layedOutBlock, false);
					});
			}
		}

		/// <summary>
		/// All backgrounds are added before any text, so text that spills into a neighbouring cell
		/// is not covered by that cell's background.
		/// </summary>
		private void RenderCells(IEnumerable<CellElement> cells) {
			cells.ForEach(RenderCellBackground);
			cells.ForEach(RenderCellText);
		}
		#endregion

		protected override void OnRender(DrawingContext dc) {
			// Renders only on the UI thread while visible, with a model present, and when no model
			// lock or pending arrange is blocking.
			if (!CheckAccess() || this.Visibility != Visibility.Visible) { return; }
			if (Model == null) { return; }
			if (!_needsRender || Model.LockRender || (Model.HandleScrolling == false && _arrangeOp != null)) return;

			// Cleared before the formset check, so a closing formset still consumes the pending
			// redraw.
			_needsRender = false;

			if (Model.FormsetViewModel.FormsetIsClosing) { return; }

			{
				// The visuals are rebuilt from scratch, and the order they are added in sets their
				// stacking.
				_drawingVisualChildren.Clear();
				RenderBackground();

				if (ShowGridLines)
					RenderGridlines(
						Model.RowHeaders.Where(rh => rh.IsVisible).Select(h => h.Top),
						Model.ColumnHeaders.Where(ch => ch.IsVisible).Select(ch => ch.Left));

				RenderCells(
					//Model to Reverse because it's mutating the enumerable items
					(Model.Cells).Reverse());

				RenderTextBlocks(Model.TextBlocks);
				RenderBorders(Model.Borders);
				RenderLineGraphics(Model.LineGraphics);
				RenderImageGraphics(Model.Images);
				RenderWatermarks(Model.Watermarks.Where(wm => wm.ShowOnDisplay));

			}
			// Base rendering paints Background underneath the child visuals.
			base.OnRender(dc);
			
			if (!IsFirstRenderCompleted){
				this.IsFirstRenderCompleted = true;
				// Notification waits for the layout pass after this render.
				this.LayoutUpdated += DelayFirstRenderCompletedNotification;
			}
		}

		private void DelayFirstRenderCompletedNotification(object sender, EventArgs e){
			// Unsubscribing first makes this fire once; the subject publishes a null after the
			// dispatcher reaches ApplicationIdle.
			this.LayoutUpdated -= DelayFirstRenderCompletedNotification;
			this.Dispatcher.Invoke(()=> {this.FirstRenderCompleted.OnNext(null); }, DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// Paint the colors behind the cells.
		/// The print area will get the print area color, everything else gets background.
		/// </summary>
		private void RenderBackground() {
			// The viewport is filled with the outside colour, then the sheet area is overlaid with
			// the print-area colour.
			if (Model.Presentation.PrintAreas.Items.Select(p => p.PrintArea).Any() == false) return;   //Quick exit, No print area.

			var drawingVisual = new DrawingVisual();
			using (var dc = drawingVisual.RenderOpen()) {
				var x = Model.ViewportMapping.DeviceViewport.X;
				var y = Model.ViewportMapping.DeviceViewport.Y;
				var width = Model.ViewportMapping.DeviceViewport.Width;
				var height = Model.ViewportMapping.DeviceViewport.Height;

				dc.DrawRectangle(Model.Sheet.OutsidePrintAreaBackground, null, new Rect(x, y, width, height));
				dc.DrawRectangle(Model.PrintAreaBackground, null, GetSheetArea());
			}
			_drawingVisualChildren.Add(drawingVisual);
		}

		/// <summary>
		/// Get the default sheet space.  If it's a floating section then resize the sheet so we can visibly
		/// see the size increase.
		/// </summary>
		private Rect GetSheetArea() {
			// Starts from the union of all sheet limits, then extends to the limit's bottom-right
			// cell shifted by the expanded section sizes.
			var output = Rect.Empty;
			foreach (var limit in Model.GetSheetLimits()) {
				output.Union(limit.ToRect());
			}

			//Quick exit, no floating section
			if (Model.Presentation.ExpandableSections.Count == 0) return output;

			var expandedSections = Model.ExpandedSections.OfType<SheetDimensionAdapter.SectionData>();
			var rows = expandedSections.Where(a => a.Section.Orientation == SectionOrientation.Vertical);
			var cols = expandedSections.Where(a => a.Section.Orientation == SectionOrientation.Horizontal);

			// Each section adds at least one stride: 0 records with stride 3 add 3 rows, and 4
			// records add 12.
			var sumRows = rows.Sum(a => Math.Max(a.NumRecords * a.Stride, a.Stride));
			var sumCols = cols.Sum(a => Math.Max(a.NumRecords * a.Stride, a.Stride));

			var bottomRight = Model.Presentation.SheetLimit.Cell2.Offset(sumRows, sumCols);

			output.Union(Model.SheetLayout.MatrixPosToScreenLocation(bottomRight).ToRect());

			return output;
		}

		/// <summary>
		/// Blank watermarks are skipped; the font size is converted to pixels with the vertical
		/// scale.
		/// </summary>
		private void RenderWatermark(WatermarkElement watermark) {
			if (String.IsNullOrEmpty(watermark.Text)) return;

			var textBrush = GetBrush(watermark.Format.TextColor);
			var pixelSize = Model.SheetLayout.VerticalSizeToPixels(watermark.Format.Size);
			_drawingVisualChildren.Add(
				WatermarkRenderHelper.GetDrawingVisual(watermark, textBrush, pixelSize));
		}

		private void RenderWatermarks(IEnumerable<WatermarkElement> watermarks) {
			watermarks.ToArray().ForEach(RenderWatermark);
		}

		/// <summary>
		/// All lines share one visual, each drawn with its own frozen pen.
		/// </summary>
		private void RenderLineGraphics(IEnumerable<LineGraphicElement> lineGraphics) {
			var lineGraphicsVisual = new DrawingVisual();
			var dc = lineGraphicsVisual.RenderOpen();
			foreach (var line in lineGraphics) {
				var pen = new Pen(line.Stroke, line.StrokeThickness);
				pen.Freeze();
				var start = new Point(line.X1, line.Y1);
				var end = new Point(line.X2, line.Y2);
				dc.DrawLine(pen, start, end);
			}

			dc.Close();
			_drawingVisualChildren.Add(lineGraphicsVisual);
		}

		/// <summary>
		/// Images are gathered in one DrawingGroup with high-quality bitmap scaling; only the size
		/// is converted to pixels, and Left and Top are used as given.
		/// </summary>
		private void RenderImageGraphics(IEnumerable<IImageElement> imageGraphics) {
			var imageGraphicsVisual = new DrawingVisual();
			DrawingContext dc = imageGraphicsVisual.RenderOpen();
			var drawingGroup = new DrawingGroup();
			RenderOptions.SetBitmapScalingMode(drawingGroup, BitmapScalingMode.HighQuality);
			foreach (var image in imageGraphics) {

				var width = Model.SheetLayout.HorizontalSizeToPixels(Dimension.FromWpf(image.Width));
				var height = Model.SheetLayout.VerticalSizeToPixels(Dimension.FromWpf(image.Height));

				var rect = new Rect(image.Left, image.Top, width, height);

				drawingGroup.Children.Add(new ImageDrawing(image.Image, rect));
			}

			dc.DrawDrawing(drawingGroup);

			dc.Close();
			_drawingVisualChildren.Add(imageGraphicsVisual);
		}

		/// <summary>
		/// Draws 1px light-gray lines across the full actual width at each row top and down the
		/// full actual height at each column left.
		/// </summary>
		private void RenderGridlines(IEnumerable<double> rowPositions, IEnumerable<double> colPositions) {
			// Create a DrawingVisual for the background.
			DrawingVisual gridVisual = new DrawingVisual();
			var pen = new Pen(Brushes.LightGray, 1);
			pen.Freeze();
			// Retrieve the DrawingContext object.
			DrawingContext dc = gridVisual.RenderOpen();
			var point1 = new Point();
			var point2 = new Point();
			point1.X = 0;
			point2.X = ActualWidth;
			foreach (var pos in rowPositions) {
				point1.Y = pos;
				point2.Y = pos;
				dc.DrawLine(pen, point1, point2);
			}

			point1.Y = 0;
			point2.Y = ActualHeight;
			foreach (var pos in colPositions) {
				point1.X = pos;
				point2.X = pos;
				dc.DrawLine(pen, point1, point2);
			}

			dc.Close();
			_drawingVisualChildren.Add(gridVisual);
		}
		#region Automation

		/// <summary>
		/// Null whenever the DataContext is not a SheetViewModel; every entry point checks for
		/// this.
		/// </summary>
		public SheetViewModel Model {
			get { return DataContext as SheetViewModel; }
		}

		protected override AutomationPeer OnCreateAutomationPeer() {
			return new ValueAutomationPeer<ClientAppSheetCanvas>(this, GetAutomationStatus, SetAutomationValue);
		}

		/// <summary>
		/// Emits one "Key: Value" line per entry, with nulls shown as &lt;NULL&gt;; the fixed keys
		/// overwrite same-named automation results, and the current cell drops "$" so "$B$3"
		/// becomes "B3".
		/// </summary>
		private string GetAutomationStatus() {
			if (Model == null) return string.Empty;

			var dictionary = new Dictionary<string, object>();
			dictionary.AddRange(Model.GetAutomationResults());
			dictionary["CurrentSheetName"] = Model.Name;
			var form = Model.ActiveForm;
			dictionary["CurrentFormId"] = form == null ? string.Empty : form.MasterId.ToString();
			dictionary["CurrentFormName"] = form == null ? string.Empty : form.MasterName;
			var activeSelection = Model.Selection.ActiveRange as SelectedRangeViewModel;
			dictionary["CurrentCell"] = activeSelection != null ? activeSelection.Range.Cell1.ToString().Replace("$", "") : string.Empty;

			foreach (var field in new CellPresentationViewModel(Model).AllViewModels) {
				dictionary["CurrentCell{0}".FormatWith(field.Caption)] = field.Text;
			}

			return string.Join(Environment.NewLine, dictionary.Select(pair => "{0}: {1}".FormatWith(pair.Key, pair.Value == null ? "<NULL>" : pair.Value.ToString())));
		}

		/// <summary>
		/// Input must start with the leading marker and contain the separator character; the
		/// arguments are the text after the first separator split on that separator, so "§Cmd☼a☼b"
		/// gives "a" and "b".
		/// </summary>
		private void SetAutomationValue(string value) {

			if (Model == null) return;
			if (!value.StartsWith("§") || !value.Contains("☼")) return;
			var command = value.Extract("§", "☼");
			var separator = Convert.ToChar("☼");
			var args = value.Remove(0, value.IndexOf(separator) + 1).Split(new[] { separator });
			Model.ProcessAutomationCommand(command, args);
		}
		#endregion
	}
}
