// A stand-in for ISS.Pdf's PdfDocument (no registry serves ISS.Pdf): a PDF written to a stream,
// made with PDFsharp.
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace ISS.Pdf
{
    public class PdfDocument
    {
        private readonly Stream _stream;
        private readonly PdfSharp.Pdf.PdfDocument _document = new PdfSharp.Pdf.PdfDocument();

        static PdfDocument()
        {
            // Fonts are taken from the system's font folder unless the program set a resolver.
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.UseWindowsFontsUnderWindows = true;
        }

        public PdfDocument(Stream stream)
        {
            _stream = stream;
            _document.Options.CompressContentStreams = true;
        }

        internal PdfSharp.Pdf.PdfDocument Inner
        {
            get { return _document; }
        }

        /// <summary>
        /// 1 (fastest) to 9 (smallest), as zlib counts: 1-3 write fast, 4-6 the default,
        /// 7-9 the best compression.
        /// </summary>
        public byte CompressionQuality
        {
            set
            {
                _document.Options.FlateEncodeMode = value <= 3 ? PdfFlateEncodeMode.BestSpeed
                    : value <= 6 ? PdfFlateEncodeMode.Default
                    : PdfFlateEncodeMode.BestCompression;
            }
        }

        public PdfPage AddPage()
        {
            return new PdfPage(_document.AddPage());
        }

        /// <summary>
        /// The page at a 0-based position.
        /// </summary>
        public PdfPage RetrievePage(int pageNo)
        {
            return new PdfPage(_document.Pages[pageNo]);
        }

        public PDFIndirectObject CreateFont_TrueType(Typeface typeface, PdfFontEmbedding embedding)
        {
            return new PDFIndirectObject(typeface, embedding);
        }

        /// <summary>
        /// An image for the pages. Pixels of <paramref name="transparentColor"/> show the
        /// background; with <paramref name="flattenAlpha"/> the other pixels are blended over the
        /// background by their alpha, so the image is written opaque.
        /// </summary>
        public PDFIndirectObject CreateImage(BitmapSource source, Color background, bool flattenAlpha, Color transparentColor)
        {
            var bgra = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            int stride = bgra.PixelWidth * 4;
            var pixels = new byte[stride * bgra.PixelHeight];
            bgra.CopyPixels(pixels, stride, 0);

            for (int i = 0; i < pixels.Length; i += 4)
            {
                byte b = pixels[i], g = pixels[i + 1], r = pixels[i + 2], a = pixels[i + 3];
                if (a == transparentColor.A && r == transparentColor.R && g == transparentColor.G && b == transparentColor.B)
                {
                    pixels[i] = background.B;
                    pixels[i + 1] = background.G;
                    pixels[i + 2] = background.R;
                    pixels[i + 3] = 255;
                }
                else if (flattenAlpha)
                {
                    pixels[i] = Blend(b, background.B, a);
                    pixels[i + 1] = Blend(g, background.G, a);
                    pixels[i + 2] = Blend(r, background.R, a);
                    pixels[i + 3] = 255;
                }
            }

            var prepared = BitmapSource.Create(bgra.PixelWidth, bgra.PixelHeight, source.DpiX, source.DpiY,
                PixelFormats.Bgra32, null, pixels, stride);
            return new PDFIndirectObject(ToXImage(prepared));
        }

        private static byte Blend(byte color, byte background, byte alpha)
        {
            return (byte)((color * alpha + background * (255 - alpha) + 127) / 255);
        }

        private static XImage ToXImage(BitmapSource bitmap)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            var png = new MemoryStream();
            encoder.Save(png);
            png.Position = 0;
            return XImage.FromStream(png);
        }

        /// <summary>
        /// Adds the pages of an XPS document, each drawn at 192 dpi into an image that fills a new
        /// page of the XPS page's size times the scales.
        /// </summary>
        public void AppendXpsDocument(XpsDocument xpsDocument, double scaleX, double scaleY)
        {
            DocumentPaginator paginator = xpsDocument.GetFixedDocumentSequence().DocumentPaginator;
            for (int i = 0; i < paginator.PageCount; i++)
            {
                using (DocumentPage xpsPage = paginator.GetPage(i))
                {
                    Size size = xpsPage.Size;
                    var bitmap = new RenderTargetBitmap((int)Math.Ceiling(size.Width * 2), (int)Math.Ceiling(size.Height * 2),
                        192, 192, PixelFormats.Pbgra32);
                    bitmap.Render(xpsPage.Visual);

                    var page = AddPage();
                    page.SetPageDimensions(size.Width * scaleX, size.Height * scaleY);
                    page.Graphics.DrawImage(0, 0, size.Width * scaleX, size.Height * scaleY, new PDFIndirectObject(ToXImage(bitmap)));
                    page.Commit();
                    page.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes the document to its stream; the stream stays open.
        /// </summary>
        public void Save()
        {
            _document.Save(_stream, false);
        }

        public void Dispose(bool ownsStream)
        {
            _document.Dispose();
            if (ownsStream)
                _stream.Dispose();
        }
    }
}
