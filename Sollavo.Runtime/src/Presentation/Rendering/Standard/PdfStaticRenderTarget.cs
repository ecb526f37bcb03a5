/*
 * Renders laid-out sheets into a PDF document, one PDF page for each BeginSheet/EndSheet pair.
 * Every drawing call multiplies layout coordinates by Scale and flips Y against the page's
 * MediaBox height, because PDF measures from the bottom-left corner. Each clip, transform and
 * opacity pushed by a caller is saved both as a PDF graphics state and as an entry in _transforms,
 * so DrawWatermarks can unwind them, draw, and then replay them. Text first passes through
 * ProcessTextChunks, which aligns baselines and places chunks side by side, and DrawTextChunk then
 * emits each chunk, usually inside the clip set by BeginTextBlock. Dispose saves the document, so
 * it comes after the last EndSheet.
 */
namespace Sollavo.Runtime.Presentation.Rendering.Standard
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Xps.Packaging;
    using Sollavo.Core.Layout;
    using Sollavo.Runtime.Presentation.Layout;
    using Sollavo.Runtime.Presentation.Layout.Text;
    using Sollavo.Runtime.UI.ViewModel.Sheet;
    using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
    using ISS.Pdf;
    using Color = Sollavo.Runtime.Presentation.Color;

    /// <summary>
    /// PDF renderer target.
    /// </summary>
    public class PdfStaticRenderTarget : IDirectDrawRendererTarget, IStaticRenderTarget, ITextMetricCalculator, IDisposable
    {
        /// <summary>
        /// Passed to the PDF document's Dispose as its owns-stream argument; it is the caller's
        /// ownsStream choice.
        /// </summary>
        private readonly bool _ownsStream;
        /// <summary>
        /// Measures text in Ideal formatting mode, the same mode every CreateFormattedText call
        /// here uses, so measured widths agree with placement; GetTextMetricsCalculator returns it
        /// and ComputeMetrics delegates to it.
        /// </summary>
        private readonly ITextMetricCalculator _textMetrics;
        private readonly PdfDocument _pdfDocument;
        /// <summary>
        /// Parent for bookmarks created with a null parent name; named parent nodes are also
        /// created under it.
        /// </summary>
        private readonly PdfBookmark _rootPdfBookmark;
        /// <summary>
        /// Named parent bookmarks, created on demand by CreateBookmark and found by exact,
        /// case-sensitive title, so a repeated parent name reuses one node.
        /// </summary>
        private readonly List<PdfBookmark> _firstLevelBookmarks;
        /// <summary>
        /// Page of the open sheet: set by BeginSheet and nulled by EndSheet, so every drawing call
        /// needs an open sheet.
        /// </summary>
        private PdfPage _pdfPage;
        /// <summary>
        /// Records pushes in order: a Geometry for a clip, a Transform, or a boxed double for
        /// opacity. Each entry matches one saved graphics state, and the list is recreated for each
        /// sheet.
        /// </summary>
        private List<object> _transforms;
        /// <summary>
        /// Viewport of the open sheet; the autosize ProcessTextChunks overload reads its horizontal
        /// scale.
        /// </summary>
        private IViewportMapping _viewDef;

        // If EmbedFontsInPdf is set to BRASARENOnly, embed only the specified BRASAREN fonts
        private readonly string[] _fontsToEmbed;

        /// <summary>
        /// Maps an image hash to the PDF image object already created for it, so an image drawn
        /// several times is stored once. It is null when the PdfReuseImageRefs setting is off,
        /// which turns reuse off.
        /// </summary>
        private Dictionary<string, PDFIndirectObject> _imageRefs;

        /// <summary>
        /// 72/96: converts 96-per-inch layout units, matching the 96 dpi TargetCoordinates, into
        /// PDF points. For example, a 1056-unit-tall page becomes 792 points.
        /// </summary>
        private const double Scale = 3.0 / 4.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfStaticRenderTarget"/> class.
        /// </summary>
        /// <param name="pdfStream">The target stream.</param>
        /// <param name="width">The width of the PDF document.</param>
        /// <param name="height">The height of the PDF document.</param>
        /// <param name="ownsStream"><c>True</c> if the output stream takes ownership of <paramref name="pdfStream"/>.</param>
        public PdfStaticRenderTarget(System.IO.Stream pdfStream, Dimension width, Dimension height, bool ownsStream = true)
        {
            _ownsStream = ownsStream;

            // Scale assumes exactly this 96 × 96 dpi mapping.
            this.TargetCoordinates = LayoutTargetCoordinates.Create(width, height, 96, 96); // Assuming PDF exports will never use high-dpi metric mode

            _textMetrics = new WpfTextMetricCalculator { FormattingMode = TextFormattingMode.Ideal };

            _pdfDocument = new PdfDocument(pdfStream);
            _rootPdfBookmark = new PdfBookmark(_pdfDocument, null, true);
            _firstLevelBookmarks = new List<PdfBookmark>();


            // Prepare PDF document options
            Byte pdfCompression;
            // The PdfCompression setting is accepted only if it parses as a byte from 1 to 9; a
            // missing key or a value such as "0", "12" or "abc" falls back to 3, while "7" gives
            // 7.
            var pdfCompressionStr = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["PdfCompression"];
            _pdfDocument.CompressionQuality = (pdfCompressionStr != null && Byte.TryParse(pdfCompressionStr.Value, out pdfCompression) && pdfCompression >= 1 && pdfCompression <= 9) ? pdfCompression : (byte)3;

            var fontEmbeddingMarginStr = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["EmbedFontsInPdf"];
            // Only the exact, case-sensitive value "BRASARENOnly" restricts embedding. A missing key or
            // any other value embeds all fonts.
            bool embedAllFonts = (fontEmbeddingMarginStr == null) || (!fontEmbeddingMarginStr.Value.Equals("BRASARENOnly"));
            // Text draw calls embed a family when any entry contains it, ignoring case. Because
            // the list mixes file names and family names, a family name that is a substring of a
            // file name also matches. A null list means every family is embedded.
            _fontsToEmbed = !embedAllFonts
                ? new string[] { "BRASAREN_A.ttf", "BRASAREN_B.ttf", "BRASAREN_LOGO.ttf", "BRASAREN_N.ttf", "BRASAREN_Nb.ttf", "BRASAREN_Nbi.ttf", "BRASAREN_Ni.ttf", "BRASAREN_S.ttf", "BRASAREN_Nbi.ttf#BRASAREN_N Bold Italic", "BRASAREN_Nb.ttf#BRASAREN_N Bold", "BRASAREN_Ni.ttf#BRASAREN_N Italic",
                "BAR39A.ttf", "BAR39B.ttf", "BAR39C.ttf", "BAR39D.ttf", "BAR39E.ttf", "BAR39F.ttf", "POSTAL.ttf",
                "Bar Code 39 a", "Bar Code 39 b", "Bar Code 39 c", "Bar Code 39 d", "Bar Code 39 e", "Bar Code 39 f", "Free 3 of 9", "Free 3 of 9 Extended" } // Fonts not being in this array won't be embedded
                : null;


            _imageRefs = Properties.Settings.Default.PdfReuseImageRefs ? new Dictionary<string, PDFIndirectObject>() : null;
        }

        /// <summary>
        /// Loads an XPS file into this the PDF output.
        /// </summary>
        /// <param name="xpsDocument">The XPS document.</param>
        public void AppendXpsDocument(XpsDocument xpsDocument)
        {
            // The same factor is used on both axes, so appended XPS content, which is in 1/96-inch
            // units, comes out in points like the content drawn here.
            _pdfDocument.AppendXpsDocument(xpsDocument, Scale, Scale);
        }

        /// <summary>
        /// Creates a bookmark for the current page.
        /// </summary>
        /// <param name="parentName">Name of the parent node. null creates a top level node.</param>
        /// <param name="title">The title.</param>
        /// <param name="offset">The offset relative to the top of the page.</param>
        public void CreateBookmarkForCurrentPage(string parentName, string title, double offset = 0.0)
        {
            // Targets the page of the open sheet, so it must be called between BeginSheet and
            // EndSheet.
            CreateBookmark(_pdfPage, title, offset, parentName);
        }


        /// <summary>
        /// Creates a bookmark for a page.
        /// </summary>
        /// <param name="parentName">Name of the parent node. null creates a top level node.</param>
        /// <param name="pageNo">The page no.</param>
        /// <param name="title">The title.</param>
        /// <param name="offset">The offset relative to the top of the page.</param>
        public void CreateBookmarkForPage(string parentName, int pageNo, string title, double offset = 0.0)
        {
            // The page is looked up by number in the document, so it can be a page from a sheet
            // that is already finished.
            PdfPage pdfPage = _pdfDocument.RetrievePage(pageNo);
            CreateBookmark(pdfPage, title, offset, parentName);
        }

        #region IStaticRenderTarget
        public ILayoutTargetCoordinates TargetCoordinates { get; set; }

        /// <summary>
        /// Each call adds a new PDF page sized from the device viewport; for example, 816 × 1056
        /// units gives 612 × 792 points. A fresh _transforms list keeps pushes from the previous
        /// sheet from being replayed.
        /// </summary>
        public void BeginSheet(IViewportMapping viewportMapping)
        {
            _viewDef = viewportMapping;
            _pdfPage = _pdfDocument.AddPage();
            _pdfPage.SetPageDimensions(viewportMapping.DeviceViewport.Width * Scale, viewportMapping.DeviceViewport.Height * Scale);
            _transforms = new List<object>();
        }

        #endregion

        public ITextMetricCalculator GetTextMetricsCalculator()
        {
            return _textMetrics;
        }

        public bool UseTextBaseline
        {
            get { return false; }
        }

        /// <summary>
        /// Strokes a single-segment path. The line width is scaled like the coordinates, and colour
        /// channels are mapped from 0–255 to 0–1. For example, a start point of (100, 200) on a
        /// 792-point page becomes (75, 642).
        /// </summary>
        public void DrawLine(Color color, double width, Point start, Point end)
        {
            _pdfPage.Graphics.LineFrom(start.X * Scale, _pdfPage.MediaBox.Height - start.Y * Scale);
            _pdfPage.Graphics.LineTo(end.X * Scale, _pdfPage.MediaBox.Height - end.Y * Scale);
            _pdfPage.Graphics.LineWidth(width * Scale);
            _pdfPage.Graphics.SetStrokeColor(color.Red / 255.0, color.Green / 255.0, color.Blue / 255.0);
            _pdfPage.Graphics.Stroke();
        }

        /// <summary>
        /// Watermarks are drawn outside the caller's clips and transforms. ClearTargetState unwinds
        /// them, the watermark is drawn under its own rotation and translation, and
        /// RestoreTargetState then replays the caller's stack.
        /// </summary>
        public void DrawWatermarks(Sollavo.Runtime.Presentation.Layout.LayedOutTextWatermark watermark)
        {
            ClearTargetState();

            // A pixel scale built from the watermark's own vertical dpi turns the format's size
            // dimension into a pixel text size.
            PixelScale verticalPixelScale = PixelScale.Create(watermark.VerticalDpi, 1);
            // The alpha of the text colour is folded against white, and only the R, G and B of the
            // result are later used for the fill.
            var watermarkColorWithAlpha = watermark.Format.TextColor.BlendAlphaComponent(Color.White);
            var textSize = verticalPixelScale.DimensionToPixels(watermark.Format.Size);
            var watermarkWpf = new FormattedTextWatermark(watermark, new SolidColorBrush(watermarkColorWithAlpha), textSize, watermark.Window);

            // The rotation saves a graphics state and the translation does not, so the single
            // RestoreGraphicsState after the text undoes both.
            PushTransform(watermarkWpf.RotateTransform, true);
            PushTransform(watermarkWpf.TranslateTransform, false);

            // The font is embedded as a TrueType subset when every font is embedded or the family
            // matches an entry in _fontsToEmbed; otherwise it is not embedded.
            PdfFontEmbedding fontEmbedding = (_fontsToEmbed == null) || (_fontsToEmbed.Any(fName => fName.ContainsIgnoreCase(watermark.Format.Family)))
                ? PdfFontEmbedding.EmbedTrueTypeSubset
                : PdfFontEmbedding.NotEmbed;

            PDFIndirectObject fontTrueType = _pdfDocument.CreateFont_TrueType(watermark.Format.GetTypeface(), fontEmbedding);

            _pdfPage.Graphics.SetFontAndSize(fontTrueType, watermarkWpf.TextSize * Scale);
            _pdfPage.Graphics.SetFillColor(watermarkColorWithAlpha.R / 255.0, watermarkColorWithAlpha.G / 255.0, watermarkColorWithAlpha.B / 255.0);
            _pdfPage.Graphics.BeginText();
            // The text starts at the rotation centre. The baseline is added to the centre Y before
            // the flip, because PDF text is positioned by its baseline.
            _pdfPage.Graphics.MoveTextPos(watermarkWpf.RotateTransform.CenterX * Scale, _pdfPage.MediaBox.Height - (watermarkWpf.RotateTransform.CenterY + watermarkWpf.FormattedText.Baseline) * Scale);
            _pdfPage.Graphics.ShowText(watermarkWpf.FormattedText.Text);
            _pdfPage.Graphics.EndText();
            _pdfPage.Graphics.Fill(false);

            _pdfPage.Graphics.RestoreGraphicsState(); // Pop the transforms
            // Re-applies the caller's clips, transforms and opacity in their original order, so
            // later Pop calls match saved states again.
            RestoreTargetState();
        }

        public void FillRectangle(Rect targetRect, RectDimension modelRect, Color color)
        {
            // Only rectangles wider than 0.01 are filled here; narrower ones draw nothing. The
            // underline and strikethrough bars drawn from text go through this overload.
            if (targetRect.Width >= 0.01)
            {
                _pdfPage.Graphics.SetFillColor(color.Red / 255.0, color.Green / 255.0, color.Blue / 255.0);
                // A PDF rectangle is anchored at its lower-left corner, so Bottom is the value
                // that gets flipped. For example, Rect(10, 20, 100, 5) on a 792-point page gives x
                // 7.5, y 773.25, width 75 and height 3.75.
                _pdfPage.Graphics.Rectangle(targetRect.Left * Scale, _pdfPage.MediaBox.Height - targetRect.Bottom * Scale, targetRect.Width * Scale,
                                            targetRect.Height * Scale);
                _pdfPage.Graphics.Fill(false);
            }
}

        /// <summary>
        /// Only SolidColorBrush brushes reach DrawRectangle, which fills without a stroke; any
        /// other brush draws nothing here and logs nothing.
        /// </summary>
        public void FillRectangle(Rect targetRect, RectDimension modelRect, Brush brush)
        {
            var solidBrush = brush as SolidColorBrush;

            if (solidBrush != null)
            {
                DrawRectangle(brush, null, targetRect);
            }
        }

        #region Text drawing

        /// <summary>
        /// Puts every chunk of a line on one shared baseline and lays the chunks out left to right
        /// by their measured widths. The result is a lazy Select over a captured printX, so
        /// positions are computed in order as the caller enumerates it.
        /// </summary>
        public IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks)
        {
            // Process all chunks to determine the various altitudes of text chunks in the same line and metrics
            var formattedTexts = new List<Tuple<LayedOutTextChunk, FormattedText>>();
            double maxBaseline = 0.0;
            double minTextY = double.MaxValue;

            foreach (var chunk in chunks)
            {
                double chunkFontSize = chunk.Format.Size.WpfUnits;

                // Chunks with a size of zero or less are skipped entirely and do not appear in the
                // result.
                if (chunkFontSize > 0.0)
                {
                    chunkFontSize = chunk.Format.ResolveFontIssuesAndGetCorrectedSize();
                    var ft = chunk.Format.CreateFormattedText(chunk.Text, chunkFontSize, Brushes.Black, TextFormattingMode.Ideal);

                    // This writes PrintLocation onto the caller's chunk object, and the
                    // positioning pass below reads it.
                    chunk.PrintLocation = TargetCoordinates.PrintableCoordinates.ToDevicePrecise(chunk.DrawPos);

                    formattedTexts.Add(Tuple.Create(chunk, ft));

                    if (ft.Baseline > maxBaseline)
                        maxBaseline = ft.Baseline;

                    if (chunk.PrintLocation.Y < minTextY)
                        minTextY = chunk.PrintLocation.Y;
                }
            }

            // A line with no chunk of a positive font size gives an empty result.
            double printX = formattedTexts.FirstOrDefault()?.Item1.PrintLocation.X ?? 0;

            return formattedTexts.Select(x =>
                                         {
                                             var processedChunk = new DefaultProcessedTextChunk { TextChunk = x.Item1 };

                                             double processedY = processedChunk.TextChunk.PrintLocation.Y;

                                             // Only chunks with a smaller baseline are moved down.
                                             // For example, with baselines 12 and 9 and both tops
                                             // at 100, the first keeps Y 100 and the second gets
                                             // 100 + 12 − 9 = 103, so both print at baseline Y
                                             // 112.
                                             if (maxBaseline > x.Item2.Baseline)
                                                 processedY = minTextY + maxBaseline - x.Item2.Baseline;

                                             // A manually repositioned chunk restarts the flow at
                                             // its own X; otherwise it follows the previous
                                             // chunk's width, trailing whitespace included.
                                             if (processedChunk.TextChunk.FollowsManualReposition)
                                                 printX = processedChunk.TextChunk.PrintLocation.X;

                                             processedChunk.ProcessedDrawPos = new PointDimension(processedChunk.TextChunk.DrawPos.X, processedChunk.TextChunk.DrawPos.Y);
                                             // The print position stored here is the baseline
                                             // point, which DrawTextChunk uses directly.
                                             processedChunk.ProcessedPrintPos = new Point(printX, processedY + x.Item2.Baseline);

                                             printX += x.Item2.WidthIncludingTrailingWhitespace;

                                             return processedChunk;
                                         });
        }

        /// <summary>
        /// Like the overload above, but first fits chunks into the clipping rectangle. If any chunk
        /// is wider than its bounding rectangle, every chunk in the line is reformatted at one
        /// common, smaller size.
        /// </summary>
        public IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks, AutosizeTextAttributes autosizeAttributes)
        {
            // Process all chunks to determine the various altitudes of text chunks in the same line and metrics
            var formattedTexts = new List<Tuple<LayedOutTextChunk, FormattedText>>();
            double maxBaseline = 0.0;
            double minTextY = double.MaxValue;

            // Copied to an array so that the pre-positioning edits, the format replacement and the
            // rebuilt list all work on the same chunk objects.
            LayedOutTextChunk[] tempChunks = chunks.ToArray();

            // Make some position pre-calculations so that we make sure we solve autosize conflicts correctly.
            AutosizePrePositionTextChunks(tempChunks, autosizeAttributes);

            // Calculate the correct font size and formattedText for each chunk
            double minFontSize = double.MaxValue;
            bool clipping = false;
            foreach (var chunk in tempChunks)
            {
                double chunkFontSize = chunk.Format.Size.WpfUnits;

                if (chunkFontSize > 0.0)
                {
                    chunkFontSize = chunk.Format.ResolveFontIssuesAndGetCorrectedSize();

                    // Reads the horizontal scale from _viewDef, so BeginSheet must have run first.
                    PixelScale horizontalScale = _viewDef.GetHorizontalScale();
                    var chunkFontSizePixel = horizontalScale.DimensionToDoublePixels(Dimension.FromWpf(chunkFontSize));
                    var ft = chunk.Format.CreateFormattedText(chunk.Text, chunkFontSize, Brushes.Black, System.Windows.Media.TextFormattingMode.Ideal);

                    chunk.PrintLocation = TargetCoordinates.PrintableCoordinates.ToDevicePrecise(chunk.DrawPos);

                    double rectWidth = horizontalScale.DimensionToDoublePixels(chunk.BoundingRect.Width);

                    // Allows half a pixel of tolerance before a chunk counts as too wide.
                    if (ft.Width > rectWidth + /*PRECISION*/  0.5)
                    {
                        clipping = true;
                        // The size shrinks by the ratio of available to measured width, with a
                        // floor of 6. For example, size 20 with a width of 125 in a 100-wide
                        // rectangle gives 16, and a result of 4 is raised to 6. The smallest
                        // result across clipped chunks wins.
                        chunkFontSizePixel *= (rectWidth / ft.Width);
                        if (chunkFontSizePixel < 6) chunkFontSizePixel = 6;

                        if (chunkFontSizePixel < minFontSize)
                        {
                            minFontSize = chunkFontSizePixel;
                        }
                    }
                    else
                    {
                        // We trust later in these formattedTexts list
                        formattedTexts.Add(Tuple.Create(chunk, ft));
                    }

                    if (ft.Baseline > maxBaseline)
                        maxBaseline = ft.Baseline;

                    if (chunk.PrintLocation.Y < minTextY)
                        minTextY = chunk.PrintLocation.Y;
                }
            }

            // Every chunk's format is replaced with the common size, and the list is rebuilt from
            // all chunks, including any that were skipped above for a non-positive size. The
            // baseline and top values measured before shrinking are kept.
            if (clipping)
            {
                tempChunks.ForEach(chunk =>
                {
                    chunk.Format = new TextFormat(chunk.Format.Weight, Dimension.FromWpf(minFontSize),
                                                  chunk.Format.Family, chunk.Format.Italic,
                                                  chunk.Format.Underline, chunk.Format.Strikethrough,
                                                  chunk.Format.Stretch, chunk.Format.TextColor);
                });

                formattedTexts.Clear();

                formattedTexts.AddRange(tempChunks.Select(chunk => new
                {
                    chunk,
                    ft = chunk.Format.CreateFormattedText(chunk.Text, minFontSize, Brushes.Black, System.Windows.Media.TextFormattingMode.Ideal)
                }).Select(a => Tuple.Create(a.chunk, a.ft)));
            }

            double printX = formattedTexts.FirstOrDefault()?.Item1.PrintLocation.X ?? 0;

            return formattedTexts.Select(x =>
            {
                var processedChunk = new DefaultProcessedTextChunk { TextChunk = x.Item1 };

                double processedY = processedChunk.TextChunk.PrintLocation.Y;

                if (maxBaseline > x.Item2.Baseline)
                    processedY = minTextY + maxBaseline - x.Item2.Baseline;

                if (processedChunk.TextChunk.FollowsManualReposition)
                    printX = processedChunk.TextChunk.PrintLocation.X;

                processedChunk.ProcessedDrawPos = new PointDimension(processedChunk.TextChunk.DrawPos.X, processedChunk.TextChunk.DrawPos.Y);
                processedChunk.ProcessedPrintPos = new Point(printX, processedY + x.Item2.Baseline);

                printX += x.Item2.WidthIncludingTrailingWhitespace;

                return processedChunk;
            });
        }

        /// <summary>
        /// Adjusts bounding rectangles and draw positions in place. Each chunk is trimmed
        /// horizontally into the clipping rectangle, and a chunk overlapping its successor pushes
        /// that successor to its right edge.
        /// </summary>
        private void AutosizePrePositionTextChunks(LayedOutTextChunk[] chunks, AutosizeTextAttributes autosizeAttributes)
        {
            if (chunks == null || chunks.Length == 0) return;

            for (var i = 0; i < chunks.Length; i++)
            {
                if (!autosizeAttributes.ClippingRect.Contains(chunks[i].BoundingRect))
                {
                    // The draw X, not the rectangle's left edge, is compared with the clip. For
                    // example, with the clip left at 10, a draw X of 4 and a width of 50, the
                    // width becomes 44 and both X values become 10.
                    if (Dimension.FromWpf(chunks[i].DrawPos.X.WpfUnits) < autosizeAttributes.ClippingRect.Left)
                    {
                        chunks[i].BoundingRect.Width -= autosizeAttributes.ClippingRect.Left - Dimension.FromWpf(chunks[i].DrawPos.X.WpfUnits);
                        chunks[i].DrawPos.X = Dimension.FromWpf(autosizeAttributes.ClippingRect.Left.WpfUnits);
                        chunks[i].BoundingRect.Left = Dimension.FromWpf(chunks[i].DrawPos.X.WpfUnits);
                    }

                    // For example, a chunk spanning 180–230 in a clip ending at 200 loses 30 of
                    // width.
                    if (chunks[i].BoundingRect.Right() > autosizeAttributes.ClippingRect.Right())
                    {
                        chunks[i].BoundingRect.Width -= chunks[i].BoundingRect.Right() - autosizeAttributes.ClippingRect.Right();
                    }
                }

                // Only the next chunk is moved. Its width is capped at the gap to the chunk after
                // it, or to the clip's right edge if it is last, and the following iteration then
                // clamps it again.
                if (i + 1 < chunks.Length && chunks[i].BoundingRect.IntersectsWith(chunks[i + 1].BoundingRect))
                {
                    chunks[i + 1].BoundingRect.Left = chunks[i].BoundingRect.Right();
                    chunks[i + 1].DrawPos.X = chunks[i + 1].BoundingRect.Left;


                    if (i + 2 < chunks.Length)
                    {
                        var spaceToNextText = chunks[i + 2].BoundingRect.Left - chunks[i + 1].BoundingRect.Left;
                        if (chunks[i + 1].BoundingRect.Width > spaceToNextText) chunks[i + 1].BoundingRect.Width = spaceToNextText;
                    }
                    else
                    {
                        var spaceToClipRect = autosizeAttributes.ClippingRect.Right() - chunks[i + 1].BoundingRect.Left;
                        if (chunks[i + 1].BoundingRect.Width > spaceToClipRect) chunks[i + 1].BoundingRect.Width = spaceToClipRect;
                    }
                }
            }
        }

        /// <summary>
        /// Saves a graphics state, which EndTextBlock restores, and clips to the target rectangle
        /// widened by 2 points above and below after scaling. For example, Y 100 with height 20 on
        /// a 792-point page clips from 700 to 719 points.
        /// </summary>
        public void BeginTextBlock(RectInt targetClipRect, RectDimension modelClipRect)
        {
            _pdfPage.Graphics.SaveGraphicsState();
            _pdfPage.Graphics.Rectangle(targetClipRect.X * Scale, _pdfPage.MediaBox.Height - targetClipRect.Bottom() * Scale - /*PRECISION*/ 2,
                                        targetClipRect.Width * Scale, targetClipRect.Height * Scale + 2 * /*PRECISION*/ 2);
            _pdfPage.Graphics.SetPathAsClipRegion(false);
        }

        public void BeginTextLine()
        {
        }

        public void DrawTextChunk(ProcessedTextChunk chunk)
        {
            // The corrected size is used both for the PDF font size and for the decoration
            // measurement below, so the bars match the drawn glyphs.
            double realChunkFontSize = chunk.TextChunk.Format.ResolveFontIssuesAndGetCorrectedSize();
            Typeface typeface = chunk.TextChunk.Format.GetTypeface();

            PdfFontEmbedding fontEmbedding = (_fontsToEmbed == null) || (_fontsToEmbed.Any(fName => fName.ContainsIgnoreCase(chunk.TextChunk.Format.Family)))
                ? PdfFontEmbedding.EmbedTrueTypeSubset
                : PdfFontEmbedding.NotEmbed;

            PDFIndirectObject trueTypeFont = _pdfDocument.CreateFont_TrueType(typeface, fontEmbedding);
            _pdfPage.Graphics.SetFontAndSize(trueTypeFont, realChunkFontSize * Scale);
            _pdfPage.Graphics.SetFillColor(chunk.TextChunk.Format.TextColor.Red / 255.0, chunk.TextChunk.Format.TextColor.Green / 255.0, chunk.TextChunk.Format.TextColor.Blue / 255.0);
            _pdfPage.Graphics.BeginText();
            // ProcessedPrintPos already includes the baseline, so no baseline is added here.
            _pdfPage.Graphics.MoveTextPos(chunk.ProcessedPrintPos.X * Scale, _pdfPage.MediaBox.Height - chunk.ProcessedPrintPos.Y * Scale);
            _pdfPage.Graphics.ShowText(chunk.TextChunk.Text);
            _pdfPage.Graphics.EndText();
            _pdfPage.Graphics.Fill(false);

            if (chunk.TextChunk.Format.Underline || chunk.TextChunk.Format.Strikethrough)
            {
                // Width rather than the width including trailing whitespace is used, so a bar ends
                // at the last glyph.
                var ft = chunk.TextChunk.Format.CreateFormattedText(chunk.TextChunk.Text, realChunkFontSize, chunk.TextChunk.Format.GetBrush(), TextFormattingMode.Ideal);

                double textWidth = ft.Width;

                if (chunk.TextChunk.Format.Underline)
                {
                    // The bar's top is the baseline minus the typeface's relative position times
                    // the size. For example, with a position of −0.1 and size 20, a baseline at
                    // 112 puts the top at 114. The bar passes through the width-checked
                    // FillRectangle.
                    var rect = new Rect(chunk.ProcessedPrintPos.X, chunk.ProcessedPrintPos.Y - typeface.UnderlinePosition * realChunkFontSize,
                                        textWidth, typeface.UnderlineThickness * realChunkFontSize);
                    ((IDirectDrawRendererTarget)this).FillRectangle(rect, null, chunk.TextChunk.Format.TextColor);
                }

                if (chunk.TextChunk.Format.Strikethrough)
                {
                    var rect = new Rect(chunk.ProcessedPrintPos.X, chunk.ProcessedPrintPos.Y - typeface.StrikethroughPosition * realChunkFontSize,
                                        textWidth, typeface.StrikethroughThickness * realChunkFontSize);
                    ((IDirectDrawRendererTarget)this).FillRectangle(rect, null, chunk.TextChunk.Format.TextColor);
                }
            }
        }

        public void EndTextLine()
        {
        }

        public void EndTextBlock()
        {
            _pdfPage.Graphics.RestoreGraphicsState();
        }

        #endregion

        /// <summary>
        /// Only Image graphics draw anything. The stored image is reused when the cache is on and
        /// the image has a non-empty hash; otherwise a new PDF image is created every time.
        /// </summary>
        public void DrawGraphic(Rect targetRect, LayedOutGraphic graphic)
        {
            if (graphic.Graphic.GraphicType == GraphicType.Image)
            {
                var image = ((LayedOutGraphicImage)graphic);

                PDFIndirectObject pdfImageRef;
                if (_imageRefs == null || image.HashCode.IsNullOrEmpty() || !_imageRefs.TryGetValue(image.HashCode, out pdfImageRef))
                {
                    System.Windows.Media.Color background = System.Windows.Media.Color.FromArgb(255, 240, 240, 240);
                    // Uses the same fixed background colour and transparency arguments as the
                    // other image paths.
                    pdfImageRef = _pdfDocument.CreateImage(image.CreateBitmapImage(), background, true, Colors.Transparent);

                    if (_imageRefs != null && !image.HashCode.IsNullOrEmpty())
                    {
                        _imageRefs[image.HashCode] = pdfImageRef;
                    }
                }

                // Placed by its lower-left corner, like rectangles.
                _pdfPage.Graphics.DrawImage(targetRect.X * Scale, _pdfPage.MediaBox.Height - targetRect.Bottom * Scale,
                                           targetRect.Width * Scale, targetRect.Height * Scale,
                                           pdfImageRef);
            }
        }

        /// <summary>
        /// A barcode without a bitmap draws nothing. Its own Bounds give the placement, and its
        /// image is created on every call without the hash cache.
        /// </summary>
        public void DrawBarcode(BarcodeElement barcode)
        {
            var image = barcode.BitmapImage;

            if (image == null)
                return;

            System.Windows.Media.Color background = System.Windows.Media.Color.FromArgb(255, 240, 240, 240);
            var pdfImageRef = _pdfDocument.CreateImage(image, background, true, Colors.Transparent);

            _pdfPage.Graphics.DrawImage(barcode.Bounds.X * Scale, _pdfPage.MediaBox.Height - barcode.Bounds.Bottom * Scale,
                                        barcode.Bounds.Width * Scale, barcode.Bounds.Height * Scale,
                                        pdfImageRef);
        }

        /// <summary>
        /// Must follow BeginSheet. The page is committed before it is disposed, and the transform
        /// list is dropped, so clips, transforms or opacity still pushed on this sheet are not
        /// carried over.
        /// </summary>
        public void EndSheet()
        {
            _pdfPage.Commit();
            _pdfPage.Dispose();
            _pdfPage = null;
            _transforms.Clear();
            _transforms = null;
        }

        /// <summary>
        /// Unlike the chunk path, this uses Size.Points for both measuring and the PDF font size.
        /// The origin is the top of the text, so the baseline is added; for example, origin Y 50
        /// with baseline 16 lands at page height − 49.5.
        /// </summary>
        public void DrawText(string text, TextFormat textFormat, Point origin)
        {
            FormattedText ft = textFormat.CreateFormattedText(text, textFormat.Size.Points, textFormat.GetBrush(), TextFormattingMode.Ideal);

            Typeface typeface = textFormat.GetTypeface();

            PdfFontEmbedding fontEmbedding = (_fontsToEmbed == null) || (_fontsToEmbed.Any(fName => fName.ContainsIgnoreCase(textFormat.Family)))
                ? PdfFontEmbedding.EmbedTrueTypeSubset
                : PdfFontEmbedding.NotEmbed;
            PDFIndirectObject trueTypeFont = _pdfDocument.CreateFont_TrueType(typeface, fontEmbedding);
            _pdfPage.Graphics.SetFontAndSize(trueTypeFont, textFormat.Size.Points * Scale);
            _pdfPage.Graphics.SetFillColor(textFormat.TextColor.Red / 255.0, textFormat.TextColor.Green / 255.0, textFormat.TextColor.Blue / 255.0);
            _pdfPage.Graphics.BeginText();
            _pdfPage.Graphics.MoveTextPos(origin.X * Scale, _pdfPage.MediaBox.Height - (origin.Y + ft.Baseline) * Scale);
            _pdfPage.Graphics.ShowText(text);
            _pdfPage.Graphics.EndText();
            _pdfPage.Graphics.Fill(false);

            if (textFormat.Underline)
            {
                // The bar sits relative to the baseline (origin Y plus baseline) and is as wide as
                // the measured glyphs.
                var rect = new Rect(origin.X, origin.Y + ft.Baseline - typeface.UnderlinePosition * textFormat.Size.Points,
                                    ft.Width, typeface.UnderlineThickness * textFormat.Size.Points);
                ((IDirectDrawRendererTarget)this).FillRectangle(rect, null, textFormat.TextColor);
            }
        }

        /// <summary>
        /// Fill and stroke each re-emit the geometry, because a PDF painting operator ends the
        /// current path. DrawGeometry's return value tells Fill whether to close the path.
        /// </summary>
        public void DrawGeometry(Brush brush, Pen pen, Geometry geometry)
        {
            if (SetFillColor(brush))
            {
                bool closePath = _pdfPage.DrawGeometry(geometry, Scale, Scale);
                _pdfPage.Graphics.Fill(closePath);
            }

            // A null pen skips the stroke, and a non-solid brush is logged and skipped.
            if (pen != null && SetStrokeColor(pen.Brush))
            {
                _pdfPage.Graphics.LineWidth(pen.Thickness * Scale);
                _pdfPage.DrawGeometry(geometry, Scale, Scale);
                _pdfPage.Graphics.Stroke();
            }
        }

        /// <summary>
        /// A null brush skips the fill and a null pen skips the stroke; otherwise the rectangle is
        /// emitted twice, once to fill and once to stroke.
        /// </summary>
        public void DrawRectangle(Brush brush, Pen pen, Rect rectangle)
        {
            if (SetFillColor(brush))
            {
                _pdfPage.Graphics.Rectangle(rectangle.Left * Scale, _pdfPage.MediaBox.Height - rectangle.Bottom * Scale, rectangle.Width * Scale, rectangle.Height * Scale);
                _pdfPage.Graphics.Fill(false);
            }

            if (pen != null && SetStrokeColor(pen.Brush))
            {
                _pdfPage.Graphics.LineWidth(pen.Thickness * Scale);
                _pdfPage.Graphics.Rectangle(rectangle.Left * Scale, _pdfPage.MediaBox.Height - rectangle.Bottom * Scale, rectangle.Width * Scale, rectangle.Height * Scale);
                _pdfPage.Graphics.Stroke();
            }
        }

        /// <summary>
        /// Converts the bitmap on every call; no hash is available, so the image cache is not used.
        /// </summary>
        public void DrawGraphic(Rect targetRect, BitmapSource source)
        {
            System.Windows.Media.Color background = System.Windows.Media.Color.FromArgb(255, 240, 240, 240);
            var pdfImageRef = _pdfDocument.CreateImage(source, background, true, Colors.Transparent);
            _pdfPage.Graphics.DrawImage(targetRect.X * Scale, _pdfPage.MediaBox.Height - targetRect.Bottom * Scale, targetRect.Width * Scale, targetRect.Height * Scale, pdfImageRef);
        }

        /// <summary>
        /// The public push methods save a graphics state and record an entry for replay, so each
        /// one must be matched by one Pop.
        /// </summary>
        public void PushClip(Geometry clipGeometry)
        {
            PushClip(clipGeometry, true);
            _transforms.Add(clipGeometry);
        }

        public void PushTransform(Transform transform)
        {
            PushTransform(transform, true);
            _transforms.Add(transform);
        }

        public void PushOpacity(double opacity)
        {
            PushOpacity(opacity, true);
            _transforms.Add(opacity);
        }

        /// <summary>
        /// Drops the newest record and restores one graphics state. It needs a matching push,
        /// because on an empty list RemoveAt throws.
        /// </summary>
        public void Pop()
        {
            _transforms.RemoveAt(_transforms.Count - 1);
            _pdfPage.Graphics.RestoreGraphicsState();
        }

        /// <summary>
        /// Restores one graphics state for each recorded push, then forgets them all.
        /// </summary>
        public void PopAllAndClearState()
        {
            ClearTargetState();
            _transforms.Clear();
        }

        #region ITextMetricCalculator

        public Sollavo.Runtime.Presentation.Layout.Text.TextDimension ComputeMetrics(IViewportMapping viewportMapping, string text, TextFormat format)
        {
            return _textMetrics.ComputeMetrics(viewportMapping, text, format);
        }

        #endregion

        /// <summary>
        /// Dispose all backed resources.
        /// </summary>
        public void Dispose()
        {
            // The cache is released before saving, since no more images will be drawn.
            if (_imageRefs != null)
            {
                _imageRefs.Clear();
                _imageRefs = null;
            }

            // Save writes the document out before Dispose, and a page must not still be open.
            _pdfDocument.Save();
            _pdfDocument.Dispose(_ownsStream /* owns stream */);
            _firstLevelBookmarks.Clear();
        }

        #region color helpers

        /// <summary>
        /// Sets the stroke colour from the brush. Only the RGB channels of a SolidColorBrush are
        /// used. Null returns false silently, and any other brush type logs a warning and returns
        /// false, so the caller skips its stroke.
        /// </summary>
        private bool SetStrokeColor(Brush brush)
        {
            if (brush == null)
                return false;

            var solidBrush = brush as SolidColorBrush;

            if (solidBrush != null)
            {
                _pdfPage.Graphics.SetStrokeColor(solidBrush.Color.R / 255.0, solidBrush.Color.G / 255.0, solidBrush.Color.B / 255.0);
                return true;
            }

            Gibraltar.Agent.Log.Warning("PdfStaticRendererTarget", "SetStrokeColor", "Using a not supported brush for stroke ({0})".FormatWith(brush.GetType().ToString()));
            return false;
        }

        /// <summary>
        /// Same rules as SetStrokeColor, for the fill colour.
        /// </summary>
        private bool SetFillColor(Brush brush)
        {
            if (brush == null)
                return false;

            var solidBrush = brush as SolidColorBrush;

            if (solidBrush != null)
            {
                _pdfPage.Graphics.SetFillColor(solidBrush.Color.R / 255.0, solidBrush.Color.G / 255.0, solidBrush.Color.B / 255.0);
                return true;
            }

            Gibraltar.Agent.Log.Warning("PdfStaticRendererTarget", "SetFillColor", "Using a not supported brush for fill ({0})".FormatWith(brush.GetType().ToString()));
            return false;
        }
        #endregion

        /// <summary>
        /// Restores one graphics state per recorded push but leaves _transforms intact, so
        /// RestoreTargetState can replay the same entries afterwards.
        /// </summary>
        private void ClearTargetState()
        {
            for (int i = 0; i < _transforms.Count; i++)
            {
                _pdfPage.Graphics.RestoreGraphicsState();
            }
        }

        /// <summary>
        /// Replays the records in push order, each with a new saved state; the runtime type of the
        /// entry picks clip, transform or opacity.
        /// </summary>
        private void RestoreTargetState()
        {
            foreach (var transform in _transforms)
            {
                if (transform is Geometry)
                {
                    PushClip((Geometry)transform, true);
                }
                else if (transform is Transform)
                {
                    PushTransform((Transform)transform, true);
                }
                else if (transform is double)
                {
                    PushOpacity((double)transform, true);
                }
            }
        }

        private void PushClip(Geometry clipGeometry, bool saveGraphicsState)
        {
            if (saveGraphicsState) _pdfPage.Graphics.SaveGraphicsState();
            // DrawGeometry's result tells SetPathAsClipRegion whether the clip path is closed.
            bool closePath = _pdfPage.DrawGeometry(clipGeometry, Scale, Scale);
            _pdfPage.Graphics.SetPathAsClipRegion(closePath);
        }

        private void PushTransform(Transform transform, bool saveGraphicsState)
        {
            if (saveGraphicsState) _pdfPage.Graphics.SaveGraphicsState();

           _pdfPage.ApplyTransform(transform, Scale, Scale);
       }

        private void PushOpacity(double opacity, bool saveGraphicsState)
        {
            if (saveGraphicsState) _pdfPage.Graphics.SaveGraphicsState();
            // Opacity from 0 to 1 is truncated to a byte; for example, 0.5 gives 127.
            _pdfPage.Graphics.SetTransparency((byte)(opacity * 255));
        }

        /// <summary>
        /// A null parent name attaches the bookmark to the root. Otherwise the named first-level
        /// node is reused or created. The destination is measured down from the page top; for
        /// example, offset 100 on a 792-point page gives 642.
        /// </summary>
        private void CreateBookmark(PdfPage page, string title, double offset, string parentName)
        {
            PdfBookmark parentBookmark;
            if (parentName == null)
            {
                parentBookmark = _rootPdfBookmark;
            }
            else
            {
                parentBookmark = _firstLevelBookmarks.Find(b => b.Title.Equals(parentName));
                if (parentBookmark == null)
                {
                    parentBookmark = new PdfBookmark(_pdfDocument, _rootPdfBookmark, true) { Title = parentName };
                    _firstLevelBookmarks.Add(parentBookmark);
                }
            }


            PdfBookmark childBookmark = new PdfBookmark(_pdfDocument, parentBookmark, false);
            childBookmark.Title = title;
            childBookmark.Destination = PdfDestination.CreateDestinationFitPageHorizontal(_pdfDocument, page, page.MediaBox.Height - offset * Scale);
        }
    }
}
