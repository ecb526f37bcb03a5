// A stand-in for ISS.Pdf's PdfPage (no registry serves ISS.Pdf): one page drawn with PDFsharp.
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace ISS.Pdf
{
    public class PdfPage
    {
        private readonly PdfSharp.Pdf.PdfPage _page;
        private PdfGraphics _graphics;

        internal PdfPage(PdfSharp.Pdf.PdfPage page)
        {
            _page = page;
        }

        internal PdfSharp.Pdf.PdfPage Inner
        {
            get { return _page; }
        }

        /// <summary>
        /// The page's bounds in PDF points, the origin at the bottom left.
        /// </summary>
        public PdfRectangle MediaBox
        {
            get { return _page.MediaBox; }
        }

        /// <summary>
        /// Drawing operations in PDF page space (points, the origin at the bottom left). Made
        /// on first use, so the page's size is set before.
        /// </summary>
        public PdfGraphics Graphics
        {
            get { return _graphics ?? (_graphics = new PdfGraphics(XGraphics.FromPdfPage(_page), _page.Height.Point)); }
        }

        public void SetPageDimensions(double width, double height)
        {
            _page.Width = XUnit.FromPoint(width);
            _page.Height = XUnit.FromPoint(height);
        }

        /// <summary>
        /// Applies a WPF transform, given in device units that the scales turn into points, to
        /// what is drawn next.
        /// </summary>
        public void ApplyTransform(Transform transform, double scaleX, double scaleY)
        {
            Matrix m = transform.Value;
            Graphics.Transform(new XMatrix(m.M11, m.M12 * scaleY / scaleX, m.M21 * scaleX / scaleY, m.M22,
                m.OffsetX * scaleX, m.OffsetY * scaleY));
        }

        /// <summary>
        /// Adds a WPF geometry, given in device units with Y growing downwards, to the current
        /// path. True when its figures are closed, so a fill closes the path.
        /// </summary>
        public bool DrawGeometry(Geometry geometry, double scaleX, double scaleY)
        {
            PathGeometry flattened = geometry.GetFlattenedPathGeometry();
            bool closed = false;
            foreach (PathFigure figure in flattened.Figures)
            {
                var points = new[] { figure.StartPoint }
                    .Concat(figure.Segments.SelectMany(SegmentPoints))
                    .Select(p => new XPoint(p.X * scaleX, p.Y * scaleY))
                    .ToArray();
                Graphics.AddFigure(points, figure.IsClosed, flattened.FillRule == FillRule.Nonzero);
                closed |= figure.IsClosed;
            }
            return closed;
        }

        private static System.Collections.Generic.IEnumerable<Point> SegmentPoints(PathSegment segment)
        {
            var line = segment as LineSegment;
            if (line != null)
                return new[] { line.Point };
            var polyLine = segment as PolyLineSegment;
            if (polyLine != null)
                return polyLine.Points;
            return Enumerable.Empty<Point>();
        }

        /// <summary>
        /// Finishes the page's content.
        /// </summary>
        public void Commit()
        {
            if (_graphics != null)
                _graphics.Close();
        }

        public void Dispose()
        {
            _graphics = null;
        }
    }
}
