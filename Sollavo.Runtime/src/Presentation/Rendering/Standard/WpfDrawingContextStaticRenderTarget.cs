/*
 * Renders a laid-out sheet onto a WPF DrawingContext: lines, filled rectangles, text chunks,
 * images, barcodes and watermarks. BeginSheet must run first, because it stores the viewport
 * mapping used to place text and creates the list that records each pushed clip, transform and
 * opacity. That record lets a watermark be drawn outside all pushed state and the state then be
 * pushed back in the same order. Text goes through ProcessTextChunks, which measures chunks and
 * fixes their device positions, and is then drawn between BeginTextBlock and EndTextBlock;
 * EndSheet closes the context.
 */
namespace Sollavo.Runtime.Presentation.Rendering.Standard {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Sollavo.Core;
    using Sollavo.Core.Layout;
    using Sollavo.Runtime.Presentation.Layout;
    using Sollavo.Runtime.Presentation.Layout.Text;
    using Sollavo.Runtime.UI.ViewModel.Sheet;
    using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

    using Color = Sollavo.Runtime.Presentation.Color;

    public class WpfDrawingContextStaticRenderTarget : IDirectDrawRendererTarget, // IDirectDrawRendererTarget brings in all other things as well
                                                        IStaticRenderTarget,
                                                        ITextMetricCalculator {
        /// <summary>
        /// One formatting mode is shared by the metric calculator and every FormattedText built
        /// here, so measured and drawn text use the same glyph layout.
        /// </summary>
        const TextFormattingMode FormattingMode = TextFormattingMode.Ideal;
        private readonly DrawingContext _context;
        private readonly ILayoutTargetCoordinates _targetCoordinates;

        /// <summary>
        /// Mirrors the pushed DrawingContext state in push order: a Geometry for a clip, a
        /// Transform, or a boxed double for an opacity. It is null before BeginSheet and after
        /// EndSheet.
        /// </summary>
        private List<object> _transforms;
        /// <summary>
        /// Set by BeginSheet; converts chunk draw positions in model units into device coordinates.
        /// </summary>
        private IViewportMapping _viewDef;

        public DrawingContext Context {
            get { return _context; }
        }

        public WpfDrawingContextStaticRenderTarget(DrawingContext context, int widthInPixels, int heightInPixels, int xDpi, int yDpi)
            : this(context, LayoutTargetCoordinates.Create(widthInPixels, heightInPixels, xDpi, yDpi)) {
        }

        public WpfDrawingContextStaticRenderTarget(DrawingContext context, Dimension width, Dimension height,
            int xDpi, int yDpi)
            : this(context, LayoutTargetCoordinates.Create(width, height, xDpi, yDpi)) {
        }

        /// <summary>
        /// A field initializer, so it exists before any constructor body runs; ComputeMetrics
        /// forwards to it.
        /// </summary>
        private readonly ITextMetricCalculator _textMetrics = new WpfTextMetricCalculator { FormattingMode = FormattingMode };

        public WpfDrawingContextStaticRenderTarget(DrawingContext context, ILayoutTargetCoordinates targetCoordinates) {
            this._context = context;
            this._targetCoordinates = targetCoordinates;
        }

        public ILayoutTargetCoordinates TargetCoordinates {
            get { return _targetCoordinates; }
        }

        public void DrawLine(Color color, double width, Point start, Point end) {
            var brush = new SolidColorBrush(color.ToWindowsMediaColor());
            _context.DrawLine(new Pen(brush, width), start, end);
        }

        /// <summary>
        /// Pops every recorded push, draws the watermark on the bare context, then pushes the same
        /// entries back in their original order, leaving _transforms unchanged.
        /// </summary>
        public void DrawWatermarks(LayedOutTextWatermark watermark) {
            ClearTargetState();
            WatermarkWpfRenderTargetHelper.DrawWatermark(watermark, Context, false);
            RestoreTargetState();
        }

        /// <summary>
        /// Replaces any earlier push record with an empty list, so pushes from a former sheet are
        /// forgotten.
        /// </summary>
        public void BeginSheet(IViewportMapping viewportMapping) {
            _viewDef = viewportMapping;
            _transforms =  new List<object>();
        }

        /// <summary>
        /// Returns this target, whose ComputeMetrics forwards to the WPF metric calculator.
        /// </summary>
        public ITextMetricCalculator GetTextMetricsCalculator() {
            return this;
        }

        public bool UseTextBaseline {
            get { return false; }
        }

        public void FillRectangle(Rect targetRect, RectDimension modelRect, Color color) {
            var wpfColor = color.ToWindowsMediaColor();

            var colorBrush = new SolidColorBrush(wpfColor);
            // A frozen brush is read-only, so the pen below can share it.
            colorBrush.Freeze(); // freeze brush so it can be used by multiple threads

            // Zero thickness means the outline adds nothing to the filled area.
            var colorPen = new Pen(colorBrush, 0); // hairline fill - don't know if this actually is faster/uses less mem than if we omitted the pen
            colorPen.Freeze();

            _context.DrawRectangle(colorBrush, colorPen, targetRect);
        }

        public void FillRectangle(Rect targetRect, RectDimension modelRect, Brush brush) {
            // A null pen draws the fill only, with no outline.
            _context.DrawRectangle(brush, null, targetRect);
        }

        /// <summary>
        /// Builds one frozen brush per distinct text color, then creates a FormattedText for each
        /// chunk and records its device print location. While doing so it keeps the largest
        /// baseline and the smallest top over all measured chunks; the second loop uses both to
        /// line chunks up on a common baseline and to place them one after another from left to
        /// right.
        /// </summary>
        public IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks) {
            // as soon as we go from one color to another we need to separate both by a space in order for the renderer to recognize that these are different colors
            Dictionary<Color, Brush> distinctBrushes = new Dictionary<Color, Brush>();
            foreach (var color in chunks.Select(x => x.Format.TextColor).Distinct()) {
                var brush = new SolidColorBrush(color.ToWindowsMediaColor());
                brush.Freeze();
                distinctBrushes.Add(color, brush);
            }

            List<Tuple<LayedOutTextChunk, FormattedText>> ftList = new List<Tuple<LayedOutTextChunk, FormattedText>>();

            double maxBaseline = 0;
            double minTop = double.MaxValue;
            foreach (var textChunk in chunks) {
                double size = textChunk.Format.Size.WpfUnits;
                var textFormat = textChunk.Format;

                // Chunks with zero or negative size get no FormattedText and no output entry.
                if (size <= 0)
                    continue;

                // The size actually used for the FormattedText is the corrected one, not the raw
                // WpfUnits value checked above.
                size = textChunk.Format.ResolveFontIssuesAndGetCorrectedSize();

                var ft = textFormat.CreateFormattedText(textChunk.Text, size, distinctBrushes[textFormat.TextColor], FormattingMode); 
                // A chunk whose FormattedText could not be made is left out of the result as well.
                if (ft == null) continue;

                // align the font's baseline to device pixel and calculate printing pos
                textChunk.PrintLocation = (_viewDef.ToDevicePrecise(textChunk.DrawPos));
                ftList.Add(Tuple.Create(textChunk, ft));

                // maxBaseline starts at 0 and minTop at double.MaxValue, so the first measured
                // chunk sets both.
                if (ft.Baseline > maxBaseline)
                    maxBaseline = ft.Baseline;
                if (textChunk.PrintLocation.Y < minTop)
                    minTop = textChunk.PrintLocation.Y;
            }

            // postion text lines based on baselines
            var list = ftList.Select(x => new ProcessedWpfTextChunk { TextChunk = x.Item1, FormattedText = x.Item2 }).ToList();
            // A line whose chunks were all skipped, for example when all sizes are zero, gives an
            // empty list.
            double currLeft = list.FirstOrDefault()?.TextChunk.PrintLocation.X ?? 0;

            // Example: chunk A has baseline 12 at Y 100 and chunk B has baseline 8 at Y 102;
            // maxBaseline is 12 and minTop is 100, so B's top becomes 100 + 12 − 8 = 104 while A
            // keeps its own Y of 100.
            foreach (var info in list) {
                double top = info.TextChunk.PrintLocation.Y;
                if (maxBaseline > info.FormattedText.Baseline) {
                    // this text has smaller font, so move it down to the baseline
                    top = minTop + maxBaseline - info.FormattedText.Baseline;
                }

                // A repositioned chunk restarts the cursor at its own X; any other chunk is placed
                // right after the previous chunk's width, trailing spaces included.
                if (info.TextChunk.FollowsManualReposition) {
                    // new text chunk
                    currLeft = info.TextChunk.PrintLocation.X;
                }

                // The model position is copied unchanged; only the print position is adjusted.
                info.ProcessedDrawPos = new PointDimension(info.TextChunk.DrawPos.X, info.TextChunk.DrawPos.Y);
                info.ProcessedPrintPos = new Point(currLeft, top);
                currLeft += info.FormattedText.WidthIncludingTrailingWhitespace;
            }

            return list;
        }

        
        /// <summary>
        /// Autosizing variant: chunks are copied into an array because they are changed in place
        /// and walked several times. Their bounding rectangles are first trimmed to the clipping
        /// rectangle and to each other. Each chunk is then measured against its own bounding width;
        /// if any is too wide, every chunk is rebuilt at one smaller common font size.
        /// </summary>
        public IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks, AutosizeTextAttributes autosizeAttributes) {
            // as soon as we go from one color to another we need to separate both by a space in order for the renderer to recognize that these are different colors
            Dictionary<Color, Brush> distinctBrushes = new Dictionary<Color, Brush>();

            var chunksArray = chunks.ToArray();

            foreach (var color in chunksArray.Select(x => x.Format.TextColor).Distinct()) {
                var brush = new SolidColorBrush(color.ToWindowsMediaColor());
                brush.Freeze();
                distinctBrushes.Add(color, brush);
            }

            List<Tuple<LayedOutTextChunk, FormattedText>> ftList = new List<Tuple<LayedOutTextChunk, FormattedText>>();

            double maxBaseline = 0;
            double minTop = double.MaxValue;

            AutosizePrePositionTextChunks(chunksArray, autosizeAttributes);
            
            double minFontSize = double.MaxValue;
            bool needsRetry = false;
            foreach (LayedOutTextChunk textChunk in chunksArray) {
                double size = textChunk.Format.Size.WpfUnits;
                TextFormat textFormat = textChunk.Format;
                if (size <= 0) continue;

                size = textChunk.Format.ResolveFontIssuesAndGetCorrectedSize();
                // The horizontal scale turns font size and bounding width into device pixels for
                // the width check.
                var chunkAutosizeScale = _viewDef.GetHorizontalScale();
                double usedFontSize = chunkAutosizeScale.DimensionToDoublePixels(Dimension.FromWpf(size));

                var ft = textFormat.CreateFormattedText(textChunk.Text, size, distinctBrushes[textFormat.TextColor], FormattingMode);
                if (ft == null) continue;

                // align the font's baseline to device pixel and calculate printing pos
                textChunk.PrintLocation = _viewDef.ToDevicePrecise(textChunk.DrawPos);
                double allowedWidthPixels = chunkAutosizeScale.DimensionToDoublePixels(textChunk.BoundingRect.Width);
                // Half a pixel of overflow is tolerated before a chunk counts as too wide.
                if (ft.Width > allowedWidthPixels + 0.5) {
                    needsRetry = true;
                    // Example: allowed width 100, measured width 125, size 20 gives 20 × 100 / 125
                    // = 16; any result below 6 is raised to 6, and the smallest value over all
                    // chunks wins.
                    usedFontSize *= allowedWidthPixels / ft.Width;
                    if (usedFontSize < 6) {
                        usedFontSize = 6;
                    }
                    if (usedFontSize < minFontSize) {
                        minFontSize = usedFontSize;
                    }
                } else {
                    // Only chunks that fit are kept here; too-wide chunks reach the output only
                    // through the retry.
                    ftList.Add(Tuple.Create(textChunk, ft));
                }

                // Baseline and top are taken from this first pass, including too-wide chunks, and
                // are not recomputed after a retry.
                if (ft.Baseline > maxBaseline)
                    maxBaseline = ft.Baseline;
                if (textChunk.PrintLocation.Y < minTop)
                    minTop = textChunk.PrintLocation.Y;
            }

            // Every chunk in the array gets a copy of its format at minFontSize, and ftList is
            // rebuilt from all chunks, including ones skipped above, using each format's own brush
            // instead of the shared frozen brushes.
            if (needsRetry) {
                // try again with smaller font
                chunksArray.ForEach( chunk => chunk.Format = new TextFormat(chunk.Format.Weight, Dimension.FromWpf(minFontSize), chunk.Format.Family, chunk.Format.Italic, chunk.Format.Underline,
                                                                            chunk.Format.Strikethrough, chunk.Format.Stretch, chunk.Format.TextColor));
                ftList.Clear();
                ftList.AddRange(chunksArray.Select(chunk => new {chunk, ft = TextFormatExtensions.CreateFormattedText(chunk.Format, chunk.Text, minFontSize, chunk.Format.GetBrush(), FormattingMode) })
                                             .Select(a => Tuple.Create(a.chunk, a.ft)));
            }

            // postion text lines based on baselines
            var list = ftList.Select(x => new ProcessedWpfTextChunk { TextChunk = x.Item1, FormattedText = x.Item2 }).ToList();
            // A list left empty, for example when every chunk was skipped, starts the cursor at 0.
            double currLeft = list.FirstOrDefault()?.TextChunk.PrintLocation.X ?? 0;

            foreach (var info in list) {
                double top = info.TextChunk.PrintLocation.Y;
                if (maxBaseline > info.FormattedText.Baseline) {
                    // this text has smaller font, so move it down to the baseline
                    top = minTop + maxBaseline - info.FormattedText.Baseline;
                }

                if (info.TextChunk.FollowsManualReposition) {
                    // new text chunk
                    currLeft = info.TextChunk.PrintLocation.X;
                }

                info.ProcessedDrawPos = new PointDimension(info.TextChunk.DrawPos.X, info.TextChunk.DrawPos.Y);
                info.ProcessedPrintPos = new Point(currLeft, top);
                currLeft += info.FormattedText.WidthIncludingTrailingWhitespace;
            }

            return list;
        }

        /// <summary>
        /// Changes chunks in place. A chunk not fully inside the clipping rectangle is cut to it:
        /// for a clip left of 10 and a chunk at X 4 with width 30, the width becomes 24 and X and
        /// the left edge become 10. Then, where a chunk overlaps the next one, the next chunk is
        /// moved to start at this chunk's right edge.
        /// </summary>
        private void AutosizePrePositionTextChunks(LayedOutTextChunk[] chunks, AutosizeTextAttributes autosizeAttributes) {
            if (chunks == null || chunks.Length == 0) return;
            for (var i = 0; i < chunks.Length; i++) {
                if (!autosizeAttributes.ClippingRect.Contains(chunks[i].BoundingRect)) {
                    if (Dimension.FromWpf(chunks[i].DrawPos.X.WpfUnits) < autosizeAttributes.ClippingRect.Left) {
                        chunks[i].BoundingRect.Width -= autosizeAttributes.ClippingRect.Left - Dimension.FromWpf(chunks[i].DrawPos.X.WpfUnits);

                        chunks[i].DrawPos.X = Dimension.FromWpf(autosizeAttributes.ClippingRect.Left.WpfUnits);
                        chunks[i].BoundingRect.Left = Dimension.FromWpf(chunks[i].DrawPos.X.WpfUnits);
                    }
                    // A right edge past the clip's right edge is pulled back by the overshoot.
                    if (chunks[i].BoundingRect.Right() > autosizeAttributes.ClippingRect.Right()) {
                        chunks[i].BoundingRect.Width -= chunks[i].BoundingRect.Right() - autosizeAttributes.ClippingRect.Right();
                    }
                }

                // The last chunk has no successor to check for overlap.
                if (i + 1 >= chunks.Length) continue;
                if (chunks[i].BoundingRect.IntersectsWith(chunks[i + 1].BoundingRect)) {
                    chunks[i + 1].BoundingRect.Left = chunks[i].BoundingRect.Right();
                    chunks[i + 1].DrawPos.X = chunks[i + 1].BoundingRect.Left;

                    // The moved chunk's width is capped at the gap before the chunk after it, or,
                    // for the final chunk, at the distance to the clip's right edge.
                    if (i + 2 < chunks.Length) {
                        Dimension nextBR = chunks[i + 2].BoundingRect.Left - chunks[i + 1].BoundingRect.Left; // next bounding rect left
                        if (chunks[i + 1].BoundingRect.Width > nextBR)
                            chunks[i + 1].BoundingRect.Width = nextBR;
                    } else {
                        Dimension tmp = autosizeAttributes.ClippingRect.Right() - chunks[i + 1].BoundingRect.Left; 
                        if (chunks[i + 1].BoundingRect.Width > tmp)
                            chunks[i + 1].BoundingRect.Width = tmp;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a clip 2 pixels taller at the top and at the bottom than the target rectangle:
        /// top 50 and height 20 give a clip from 48 to 74. This clip is not recorded in
        /// _transforms; EndTextBlock pops it directly.
        /// </summary>
        public void BeginTextBlock(RectInt targetClipRect, RectDimension modelClipRect) {
            int height = targetClipRect.Height;

            // we are pushing to the DrawingContext pixel coordinates, so we'll use the target ('text rendering target') coordinates for exact sizes
            var r = new Rect(targetClipRect.Left,
                // cut top
                targetClipRect.Top - 2, targetClipRect.Width,
                // cut at bottom
                height + 4);

            _context.PushClip(new RectangleGeometry(r));
        }

        public void BeginTextLine() {
            // nothing to do here
        }

        public void DrawTextChunk(ProcessedTextChunk chunk) {
            // Only chunks produced by this class's ProcessTextChunks carry a FormattedText; any
            // other type fails this cast.
            var textChunk = (ProcessedWpfTextChunk) chunk;
            _context.DrawText(textChunk.FormattedText, textChunk.ProcessedPrintPos);
        }

        public void EndTextLine() {
            // nothing to do here
        }

        public void EndTextBlock() {
            _context.Pop();
        }

        public void DrawGraphic(Rect targetRect, LayedOutGraphic graphic) {
            // Only image graphics are handled; every other graphic type throws
            // NotImplementedException.
            switch (graphic.Graphic.GraphicType) {
                case GraphicType.Image:
                    var img = (LayedOutGraphicImage)graphic;

                    var group = new DrawingGroup();
                    group.Children.Add(new ImageDrawing(img.CreateBitmapImage(), targetRect));
                    _context.DrawDrawing(group);
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        public void DrawGraphic(Rect targetRect, BitmapSource source) {
            _context.DrawImage(source, targetRect);
        }

        public void DrawBarcode(BarcodeElement barcode) {
            _context.DrawImage(barcode.Image, barcode.Bounds);
        }
        
        /// <summary>
        /// Closes the DrawingContext and discards the push record, so later Push or Pop calls need
        /// a new BeginSheet.
        /// </summary>
        public void EndSheet() {
            _context.Close();
            _transforms.Clear();
            _transforms = null;
        }

        public TextDimension ComputeMetrics(IViewportMapping viewportMapping, string text, TextFormat format) {
            return _textMetrics.ComputeMetrics(viewportMapping, text, format);
        }

        public void DrawText(string text, TextFormat textFormat, Point origin) {
            // Uses the format's size in points and its own brush, without the size correction or
            // baseline alignment done in ProcessTextChunks.
            var ft = textFormat.CreateFormattedText(text, textFormat.Size.Points, textFormat.GetBrush(), FormattingMode);
            _context.DrawText(ft, origin);
        }

        public void DrawGeometry(Brush brush, Pen pen, Geometry geometry) {
            _context.DrawGeometry(brush, pen, geometry);
        }

        public void DrawRectangle(Brush brush, Pen pen, Rect rectangle) {
            _context.DrawRectangle(brush, pen, rectangle);
        }
        
        public void PushClip(Geometry clipGeometry) {
            _context.PushClip(clipGeometry);
            // Each push records its argument so RestoreTargetState can replay it after a
            // watermark.
            _transforms.Add(clipGeometry);
        }

        public void PushTransform(Transform transform) {
            _context.PushTransform(transform);
            _transforms.Add(transform);
        }

        public void PushOpacity(double opacity) {
            _context.PushOpacity(opacity);
            // Stored as a boxed double, which RestoreTargetState tells apart from clips and
            // transforms.
            _transforms.Add(opacity);
        }

        /// <summary>
        /// Removes the newest record before popping the context, so list and context stay in step;
        /// calling it with nothing recorded throws from RemoveAt.
        /// </summary>
        public void Pop() {
            _transforms.RemoveAt(_transforms.Count - 1);
            _context.Pop();
        }

        /// <summary>
        /// Pops every recorded push and forgets them; unlike DrawWatermarks, nothing is pushed
        /// back.
        /// </summary>
        public void PopAllAndClearState() {
            ClearTargetState();
            _transforms.Clear();
        }
        
        /// <summary>
        /// Pops once per record but leaves the list intact, so RestoreTargetState can replay it.
        /// </summary>
        private void ClearTargetState() {
            for (int i = 0; i < _transforms.Count; i++) {
                _context.Pop();
            }
        }

        /// <summary>
        /// Replays records oldest first, rebuilding the nesting in the order the pushes were made.
        /// </summary>
        private void RestoreTargetState() {
            foreach (var transform in _transforms) {
                if (transform is Geometry) {
                    _context.PushClip((Geometry)transform);
                } else if (transform is System.Windows.Media.Transform) {
                    _context.PushTransform((System.Windows.Media.Transform)transform);
                } else if (transform is double) { // opacity
                    _context.PushOpacity((double)transform);
                }
            }
        }
    }
}
