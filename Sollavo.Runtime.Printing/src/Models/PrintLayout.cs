/*
 * Describes a printable area as a fixed size, an origin and per-axis DPI, behind the IPrintLayout
 * interface that Printer also implements. PrintLayout stores values given once at construction,
 * and DefaultPrintLayout is a shared fallback built with zero origin and WPF points per inch on
 * both axes. PrintLayoutTransposed wraps any IPrintLayout and reports it rotated by a quarter
 * turn. It swaps width with height, X with Y and the two DPI values, so portrait code can run
 * against a landscape layout.
 */
using System.Linq;
using System.Printing;
using System.Windows;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// All values except AllowAutosize are fixed by the constructor, so an instance can be shared
    /// between pages.
    /// </summary>
    public class PrintLayout : IPrintLayout
    {
        private readonly Size _printSize;
        private readonly Point _printOrigin;
        private readonly double _horizontalDpi;
        private readonly double _verticalDpi;
        private readonly bool _supportsMixedPageOrientation;

        public PrintLayout(Size printSize, Point printOrigin, double horizontalDpi, double verticalDpi, bool supportsMixedPageOrientation = false)
        {
            _printSize = printSize;
            _printOrigin = printOrigin;
            _horizontalDpi = horizontalDpi;
            _verticalDpi = verticalDpi;
            _supportsMixedPageOrientation = supportsMixedPageOrientation;
        }

        public Size GetPrintSize()
        {
            return _printSize;
        }

        public Point GetPrintOrigin()
        {
            return _printOrigin;
        }

        public Rect GetDeviceViewport()
        {
            return new Rect(GetPrintOrigin(), GetPrintSize());
        }

        public Rect GetDeviceViewport(PageMediaSizeName pageMediaSizeName)
        {
            // Without mixed orientation, the viewport is clipped to both the printable size and
            // the media page, each anchored at the print origin. Clipping an 816 x 1056 print size
            // against an 850 x 1000 page gives 816 x 1000.
            if (!SupportsMixedPageOrientation)
            {
                return Rect.Intersect(new Rect(_printOrigin, GetPrintSize()), new Rect(_printOrigin, pageMediaSizeName.GetPageSize(false)));
            }

            // With mixed orientation, the stored print size is ignored and the media page size
            // alone sets the viewport.
            return new Rect(_printOrigin, pageMediaSizeName.GetPageSize(false));
        }

        public double HorizontalDpi
        {
            get
            {
                return _horizontalDpi;
            }
        }

        public double VerticalDpi
        {
            get
            {
                return _verticalDpi;
            }
        }

        public bool SupportsMixedPageOrientation
        {
            get
            {
                return _supportsMixedPageOrientation;
            }
        }
        public bool AllowAutosize { get; set; }

        /// <summary>
        /// This is a public static field and not readonly, so any caller can replace the shared
        /// default for every later reader.
        /// </summary>
        public static IPrintLayout DefaultPrintLayout = new PrintLayout(
            printSize: new Size(816, 1056),
            printOrigin: new Point(0, 0),       // primary image box upper left hand corner Hardmargins (screen resolution)
            horizontalDpi: Dimension.WpfPointsPerInch,  // Expressed as Dots per inch using pixels converted to device independent pixels.
            verticalDpi: Dimension.WpfPointsPerInch
            );
    }

    /// <summary>
    /// Every call reads through to the inner layout, so later changes to the inner layout show up
    /// here already transposed.
    /// </summary>
    internal class PrintLayoutTransposed : IPrintLayout
    {
        private readonly IPrintLayout _inner;

        public PrintLayoutTransposed(IPrintLayout inner)
        {
            _inner = inner;
        }

        public Size GetPrintSize()
        {
            var innerSize = _inner.GetPrintSize();
            return new Size(innerSize.Height, innerSize.Width);
        }

        public Point GetPrintOrigin()
        {
            var innerOrigin = _inner.GetPrintOrigin();
            return new Point(innerOrigin.Y, innerOrigin.X);
        }

        public Rect GetDeviceViewport()
        {
            return new Rect(GetPrintOrigin(), GetPrintSize());
        }

        /// <summary>
        /// The inner viewport is computed first, including its clipping, and then mirrored across
        /// the diagonal. An inner rect at (10, 20) sized 800 x 1000 becomes a rect at (20, 10)
        /// sized 1000 x 800.
        /// </summary>
        public Rect GetDeviceViewport(PageMediaSizeName pageMediaSizeName)
        {
            var viewport = _inner.GetDeviceViewport(pageMediaSizeName);

            return new Rect(viewport.Y, viewport.X, viewport.Height, viewport.Width);
        }

        public double HorizontalDpi => _inner.VerticalDpi;

        public double VerticalDpi => _inner.HorizontalDpi;

        public bool SupportsMixedPageOrientation => _inner.SupportsMixedPageOrientation;

        /// <summary>
        /// AllowAutosize is kept on the wrapper itself and is not forwarded, so setting it here
        /// leaves the inner layout's flag unchanged.
        /// </summary>
        public bool AllowAutosize { get; set; }
    }
}
