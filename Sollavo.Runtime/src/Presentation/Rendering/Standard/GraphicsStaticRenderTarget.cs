/*
 * Draws a laid-out sheet onto a GDI+ Graphics surface and measures text for layout with GDI+
 * fonts. Callers bracket text with BeginTextBlock and EndTextBlock, which set and then reset a
 * single clip region, and draw the chunks from ProcessTextChunks in between. Inputs that exist
 * only as WPF objects, brushes and bitmap images, are rasterized or decoded into GDI+ images
 * before drawing. Coordinates are truncated to whole pixels. GetFont at the X DPI serves both
 * drawing and measuring. The sheet, line and watermark hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Color = Sollavo.Runtime.Presentation.Color;
using FontStyle = System.Drawing.FontStyle;
using HorizontalAlignment = Sollavo.Runtime.Presentation.HorizontalAlignment;
using Point = System.Windows.Point;

namespace Sollavo.Runtime.Presentation.Rendering.Standard
{
    public class GraphicsStaticRenderTarget : IStaticRenderTarget, ITextMetricCalculator
    {
        /// <summary>
        /// All drawing, clipping and measuring goes to this one surface, and nothing in this class
        /// disposes it.
        /// </summary>
        private readonly Graphics _context;
        /// <summary>
        /// Whole-number DPI used to size fonts (X) and to turn pixel measurements back into
        /// dimensions (X for width, Y for height).
        /// </summary>
        private readonly int _dpiX;
        private readonly int _dpiY;
        private ILayoutTargetCoordinates _targetCoordinates;

        /// <summary>
        /// Builds the target coordinates from the pixel size and the given DPI, which need not
        /// match the Graphics object's own resolution.
        /// </summary>
        public GraphicsStaticRenderTarget(Graphics graphics, int widthInPixels, int heightInPixels, int xDpi, int yDpi)
        {
            _context = graphics;
            _dpiX = xDpi;
            _dpiY = yDpi;
            _targetCoordinates = LayoutTargetCoordinates.Create(widthInPixels, heightInPixels, xDpi, yDpi);
        }
        
        /// <summary>
        /// Takes the DPI from the Graphics itself, truncating fractional values, and uses the
        /// coordinates as supplied.
        /// </summary>
        public GraphicsStaticRenderTarget(Graphics graphics, ILayoutTargetCoordinates targetCoordinates)
        {
            _context = graphics;
            _dpiX = (int)_context.DpiX;
            _dpiY = (int)_context.DpiY;
            _targetCoordinates = targetCoordinates;
        }

        public void BeginSheet(IViewportMapping viewportMapping)
        { }

        public ITextMetricCalculator GetTextMetricsCalculator()
        {
            return this;
        }

        /// <summary>
        /// False tells layout that positions are not baseline-relative; DrawString places text by
        /// its top-left corner.
        /// </summary>
        public bool UseTextBaseline
        {
            get { return false; }
        }

        public ILayoutTargetCoordinates TargetCoordinates
        {
            get { return _targetCoordinates; }
        }

        /// <summary>
        /// Endpoints are truncated to integer pixels, so 10.9 becomes 10, before GDI+ draws the
        /// line with the given pen width.
        /// </summary>
        public void DrawLine(Color color, double width, Point start, Point end)
        {
            var drawingColor = System.Drawing.Color.FromArgb((int)color.Argb);
            var startPoint = new System.Drawing.Point((int) start.X, (int) start.Y);
            var endPoint = new System.Drawing.Point((int) end.X, (int) end.Y);
            _context.DrawLine(new System.Drawing.Pen(drawingColor, (float) width), startPoint, endPoint);
        }

        public void DrawWatermarks(LayedOutTextWatermark watermark)
        {}

        /// <summary>
        /// Only the target rectangle, converted to integers by ToRectInt, is filled; the model
        /// rectangle is not used.
        /// </summary>
        public void FillRectangle(Rect targetRect, RectDimension modelRect, Color color)
        {
            var rect = RectExtensions.ToRectInt(targetRect);
            var brush = new SolidBrush(System.Drawing.Color.FromArgb((int) color.Argb));
            _context.FillRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// A WPF Brush cannot be handed to GDI+, so it is rendered into a bitmap the size of the
        /// rectangle at this target's DPI, encoded as PNG in memory, loaded back as a GDI+ image
        /// and drawn at the rectangle's position.
        /// </summary>
        public void FillRectangle(Rect targetRect, RectDimension modelRect, System.Windows.Media.Brush brush)
        {
            var rect = RectExtensions.ToRectInt(targetRect);

            var drawingVisual = new DrawingVisual();
            using (var dc = drawingVisual.RenderOpen())
            {
                dc.DrawRectangle(brush, null, new System.Windows.Rect(0, 0, rect.Width, rect.Height));
            }

            var target = new RenderTargetBitmap(rect.Width, rect.Height, _dpiX, _dpiY, PixelFormats.Default);
            target.Render(drawingVisual);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(target));

            using (var bitmapAsStream = new System.IO.MemoryStream())
            {
                encoder.Save(bitmapAsStream);
                // Rewinds the stream so Image.FromStream reads the PNG from its start rather than
                // from where the encoder stopped.
                bitmapAsStream.Position = 0;
                // The image is drawn while the stream is still open, since a GDI+ image may keep
                // reading from its source stream.
                using (var bitmapImage = System.Drawing.Image.FromStream(bitmapAsStream))
                {
                    var destinationRect = new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);

                    _context.DrawImage(bitmapImage, destinationRect);
                }
            }
        }

        /// <summary>
        /// Without autosize attributes, chunks pass through with their laid-out positions.
        /// </summary>
        public IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks)
        {
            return DefaultProcessedTextChunk.Process(chunks);
        }

        /// <summary>
        /// AutosizeText changes Format and DrawPos on the chunk objects in place before Process
        /// wraps the sequence.
        /// </summary>
        public IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks, AutosizeTextAttributes autosizeAttributes)
        {
            AutosizeText(chunks, autosizeAttributes);
            return DefaultProcessedTextChunk.Process(chunks);
        }

        /// <summary>
        /// Measures each chunk with WPF at its model size. When the chunk is wider than the room
        /// left in the clipping rectangle, the font size is scaled down proportionally and the draw
        /// position is shifted to keep the alignment anchor and the bottom edge in place.
        /// </summary>
        private void AutosizeText(IEnumerable<LayedOutTextChunk> chunks, AutosizeTextAttributes autosizeAttributes)
        {
            var clippingRect = autosizeAttributes.ClippingRect;
            var halign = autosizeAttributes.Alignment;

            foreach (var chunk in chunks)
            {
                var formattedText = chunk.Format.CreateFormattedText(chunk.Text, chunk.Format.Size.WpfUnits, chunk.Format.GetBrush(), TextFormattingMode.Ideal);
                var modelSize = chunk.Format.Size.WpfUnits;

                // offsA is how far the chunk starts inside the clip, clamped at 0. For example,
                // draw X 30 plus offset 0 minus clip left 10 gives 20; a chunk that starts left of
                // the clip gets 0.
                var offsA = Math.Max(chunk.DrawPos.X.WpfUnits + autosizeAttributes.Offset.X - clippingRect.Left.WpfUnits, 0);
                // A chunk that starts at or past the clip's right edge has no room to shrink into;
                // it keeps its size and is clipped away.
                if (clippingRect.Width.WpfUnits - offsA > 0 && formattedText.Width > clippingRect.Width.WpfUnits - offsA)
                {
                    // text too long - need to determine scaling factor
                    var extentWidth = formattedText.Width;
                    // The unscaled extent is kept so the draw position can later be shifted by
                    // however much the text shrank.
                    var extentHeight = formattedText.Height;

                    // The size scales by available width over measured width: size 12, clip width
                    // 100, offsA 20 and text width 160 give 12 * 80 / 160 = 6.
                    modelSize = modelSize * (clippingRect.Width.WpfUnits - offsA) / formattedText.Width;
                    // Rebuilds the format with the new size, keeping weight, family, italic,
                    // underline, strikethrough, stretch and color.
                    chunk.Format = new TextFormat(chunk.Format.Weight, Dimension.FromWpf(modelSize), chunk.Format.Family, chunk.Format.Italic,
                                                 chunk.Format.Underline, chunk.Format.Strikethrough, chunk.Format.Stretch,
                                                 chunk.Format.TextColor);

                    // Re-measured at the new size to learn how far the width and height actually
                    // shrank.
                    formattedText = chunk.Format.CreateFormattedText(chunk.Text, modelSize, chunk.Format.GetBrush(), TextFormattingMode.Ideal);
                    // Every case moves Y down by the height lost, so the bottom edge stays put. X
                    // moves by none, half or all of the width lost: a width going from 160 to 80
                    // shifts Center by 40 and Right by 80. Any other alignment leaves DrawPos
                    // unchanged.
                    switch (halign)
                    {
                        case HorizontalAlignment.Left:
                        case HorizontalAlignment.General:
                            chunk.DrawPos = new PointDimension(chunk.DrawPos.X, chunk.DrawPos.Y + Dimension.FromWpf(extentHeight - formattedText.Height));
                            break;
                        case HorizontalAlignment.Center:
                        case HorizontalAlignment.CenterAcrossCells:
                            chunk.DrawPos = new PointDimension(chunk.DrawPos.X + Dimension.FromWpf((extentWidth - formattedText.Width) / 2), chunk.DrawPos.Y + Dimension.FromWpf(extentHeight - formattedText.Height));
                            break;
                        case HorizontalAlignment.Right:
                            chunk.DrawPos = new PointDimension(chunk.DrawPos.X + Dimension.FromWpf(extentWidth - formattedText.Width), chunk.DrawPos.Y + Dimension.FromWpf(extentHeight - formattedText.Height));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clips to the integer target rectangle until EndTextBlock; the model rectangle is not
        /// used. A second call replaces the clip rather than nesting inside it.
        /// </summary>
        public void BeginTextBlock(RectInt targetClipRect, RectDimension modelClipRect)
        {
            var rect = targetClipRect;
            _context.SetClip(new System.Drawing.Rectangle(rect.Left, rect.Top, rect.Width, rect.Height));
        }

        public void BeginTextLine()
        {}

        /// <summary>
        /// Passes the processed position's WPF-unit values straight to DrawString, with the font
        /// sized in pixels at the X DPI and the color taken from the chunk's format.
        /// </summary>
        public void DrawTextChunk(ProcessedTextChunk chunk)
        {
            var format = chunk.TextChunk.Format;
            var text = chunk.TextChunk.Text;
            var brush = new SolidBrush(System.Drawing.Color.FromArgb((int) format.TextColor.Argb));
            // A new font is built for each chunk and disposed after drawing.
            using (var font = GetFont(format, _dpiX))
            {
                var pointX = Convert.ToSingle(chunk.ProcessedDrawPos.X.WpfUnits);
                var pointY = Convert.ToSingle(chunk.ProcessedDrawPos.Y.WpfUnits);

                _context.DrawString(text, font, brush, pointX, pointY);
            }
        }

        public void EndTextLine()
        {}

        /// <summary>
        /// Drops the clip set by BeginTextBlock, leaving the surface unclipped.
        /// </summary>
        public void EndTextBlock()
        {
            _context.ResetClip();
        }

        /// <summary>
        /// Only image graphics are supported; any other graphic type throws
        /// NotImplementedException.
        /// </summary>
        public void DrawGraphic(Rect targetRect, LayedOutGraphic graphic)
        {
            switch (graphic.Graphic.GraphicType)
            {
                case GraphicType.Image:
                {
                    var imageGraphic = (LayedOutGraphicImage) graphic;
                    var destinationRect = new System.Drawing.Rectangle((int) targetRect.X, (int) targetRect.Y, (int) targetRect.Width, (int) targetRect.Height);

                    // GDI+ decodes the WPF bitmap's source stream again and draws it scaled into
                    // the target rectangle, whose values are truncated to integers.
                    var bitmap = imageGraphic.CreateBitmapImage(true);
                    using (var gdiImage = System.Drawing.Image.FromStream(bitmap.StreamSource))
                    {
                        _context.DrawImage(gdiImage, destinationRect);
                    }
                } break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Barcodes without a rendered bitmap are skipped. Otherwise the bitmap's source stream is
        /// decoded by GDI+ and stretched to the barcode's bounds, truncated to integers.
        /// </summary>
        public void DrawBarcode(BarcodeElement barcode)
        {
            if (barcode.BitmapImage == null)
            {
                return;
            }

            var box = barcode.Bounds;
            var destinationRect = new System.Drawing.Rectangle((int) box.Left, (int) box.Top, (int) box.Width, (int) box.Height);
            using (var gdiImage = System.Drawing.Image.FromStream(barcode.BitmapImage.StreamSource))
            {
                _context.DrawImage(gdiImage, destinationRect);
            }
        }

        public void EndSheet()
        { }

        /// <summary>
        /// Reports height, width and descent as dimensions converted from pixels: height from the
        /// font's pixel Height at the Y DPI, and width from MeasureString at the X DPI.
        /// </summary>
        public TextDimension ComputeMetrics(IViewportMapping viewportMapping, string text, TextFormat format)
        {
            using (var font = GetFont(format, _dpiX))
            {
                var height = font.Height;
                var fullLineHeight = font.FontFamily.GetLineSpacing(font.Style);
                var descent = font.FontFamily.GetCellDescent(font.Style);

                var heightDimension = Dimension.FromSpecifiedDpi(height, _dpiY);
                // Descent is the family's design-unit descent as a fraction of its line spacing,
                // applied to the pixel height. Descent 400, line spacing 2000 and height 20 give
                // 20 * 400 / 2000 = 4.
                var descentDimension = descent * heightDimension / fullLineHeight;
                var width = Dimension.FromSpecifiedDpi((double)_context.MeasureString(text, font).Width, _dpiX);
                return new TextDimension(heightDimension, width, descentDimension);
            }
        }

        /// <summary>
        /// Maps the format to a GDI+ font sized in pixels at the given DPI. Bold, underline and
        /// italic combine as style flags; strikethrough, stretch and color do not enter the font.
        /// </summary>
        private static System.Drawing.Font GetFont(TextFormat format, int dpi)
        {
            var fontStyle = FontStyle.Regular;

            if (format.IsBold())
            {
                fontStyle |= FontStyle.Bold;
            }
            if (format.Underline)
            {
                fontStyle |= FontStyle.Underline;
            }
            if (format.Italic)
            {
                fontStyle |= FontStyle.Italic;
            }

            return new System.Drawing.Font(format.Family, (float)format.Size.AtSpecifiedDpi(dpi), fontStyle, GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// Draws into an in-memory image through Graphics.FromImage. Coordinates are sized from the
    /// image's pixel size and either its own resolution, truncated to whole DPI, or explicit DPI
    /// values.
    /// </summary>
    public class ImageStaticRenderTarget : GraphicsStaticRenderTarget
    {
        public ImageStaticRenderTarget(System.Drawing.Image image) : base(Graphics.FromImage(image), image.Width, image.Height, (int)image.HorizontalResolution, (int)image.VerticalResolution) { }
        public ImageStaticRenderTarget(System.Drawing.Image image, int xDpi, int yDpi) : base(Graphics.FromImage(image), image.Width, image.Height, xDpi, yDpi) { }
    }
}
