// A stand-in for ISS.Pdf's page graphics (no registry serves ISS.Pdf): PDF's path, colour, text
// and graphics-state operations, carried out with PDFsharp's XGraphics.
using System.Collections.Generic;
using System.Windows;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace ISS.Pdf
{
    /// <summary>
    /// Coordinates are PDF points with the origin at the bottom left of the page, as the PDF
    /// operators take them. A path is built up, then stroked, filled or made the clip; colours,
    /// line width, transparency and font belong to the graphics state that Save/Restore keep.
    /// </summary>
    public class PdfGraphics
    {
        private class State
        {
            public XColor StrokeColor = XColors.Black;
            public XColor FillColor = XColors.Black;
            public double LineWidth = 1.0;
            public byte Alpha = 255;
            public PDFIndirectObject Font;
            public double FontSize;

            public State Copy()
            {
                return (State)MemberwiseClone();
            }
        }

        private readonly XGraphics _gfx;
        private readonly double _pageHeight;
        private readonly Stack<KeyValuePair<XGraphicsState, State>> _saved = new Stack<KeyValuePair<XGraphicsState, State>>();
        private State _state = new State();
        private XGraphicsPath _path = new XGraphicsPath();
        private bool _pathHasContent;
        private XPoint _current;
        private XPoint _textPos;

        internal PdfGraphics(XGraphics gfx, double pageHeight)
        {
            _gfx = gfx;
            _pageHeight = pageHeight;
        }

        private XPoint ToPage(double x, double y)
        {
            return new XPoint(x, _pageHeight - y);
        }

        private XColor WithAlpha(XColor color)
        {
            return XColor.FromArgb(_state.Alpha, color.R, color.G, color.B);
        }

        private static XColor Rgb(double r, double g, double b)
        {
            return XColor.FromArgb((int)(r * 255 + 0.5), (int)(g * 255 + 0.5), (int)(b * 255 + 0.5));
        }

        private void NewPath()
        {
            _path = new XGraphicsPath();
            _pathHasContent = false;
        }

        public void SaveGraphicsState()
        {
            _saved.Push(new KeyValuePair<XGraphicsState, State>(_gfx.Save(), _state.Copy()));
        }

        public void RestoreGraphicsState()
        {
            var saved = _saved.Pop();
            _gfx.Restore(saved.Key);
            _state = saved.Value;
        }

        public void SetStrokeColor(double red, double green, double blue)
        {
            _state.StrokeColor = Rgb(red, green, blue);
        }

        public void SetFillColor(double red, double green, double blue)
        {
            _state.FillColor = Rgb(red, green, blue);
        }

        public void LineWidth(double width)
        {
            _state.LineWidth = width;
        }

        /// <summary>
        /// 0 (invisible) to 255 (opaque), for what is stroked, filled and written next.
        /// </summary>
        public void SetTransparency(byte alpha)
        {
            _state.Alpha = alpha;
        }

        /// <summary>
        /// Starts a new subpath at the point.
        /// </summary>
        public void LineFrom(double x, double y)
        {
            _path.StartFigure();
            _current = ToPage(x, y);
        }

        public void LineTo(double x, double y)
        {
            var to = ToPage(x, y);
            _path.AddLine(_current, to);
            _current = to;
            _pathHasContent = true;
        }

        /// <summary>
        /// Adds a rectangle whose lower left corner is at x, y.
        /// </summary>
        public void Rectangle(double x, double y, double width, double height)
        {
            _path.AddRectangle(new XRect(x, _pageHeight - y - height, width, height));
            _pathHasContent = true;
        }

        internal void AddFigure(XPoint[] points, bool closed, bool nonZero)
        {
            _path.StartFigure();
            _path.FillMode = nonZero ? XFillMode.Winding : XFillMode.Alternate;
            if (points.Length > 1)
                _path.AddLines(points);
            if (closed)
                _path.CloseFigure();
            _pathHasContent = true;
        }

        internal void Transform(XMatrix matrix)
        {
            _gfx.MultiplyTransform(matrix, XMatrixOrder.Prepend);
        }

        public void Stroke()
        {
            if (_pathHasContent)
                _gfx.DrawPath(new XPen(WithAlpha(_state.StrokeColor), _state.LineWidth), _path);
            NewPath();
        }

        public void Fill(bool closePath)
        {
            if (_pathHasContent)
            {
                if (closePath)
                    _path.CloseFigure();
                _gfx.DrawPath(new XSolidBrush(WithAlpha(_state.FillColor)), _path);
            }
            NewPath();
        }

        /// <summary>
        /// Intersects the clip with the current path, which is then ended unpainted.
        /// </summary>
        public void SetPathAsClipRegion(bool closePath)
        {
            if (closePath)
                _path.CloseFigure();
            _gfx.IntersectClip(_path);
            NewPath();
        }

        public void SetFontAndSize(PDFIndirectObject font, double size)
        {
            _state.Font = font;
            _state.FontSize = size;
        }

        public void BeginText()
        {
            _textPos = new XPoint(0, 0);
        }

        /// <summary>
        /// Moves the start of the text line by x, y from the start of the previous one.
        /// </summary>
        public void MoveTextPos(double x, double y)
        {
            _textPos = new XPoint(_textPos.X + x, _textPos.Y + y);
        }

        /// <summary>
        /// Writes the text with its baseline at the text position, in the fill colour.
        /// </summary>
        public void ShowText(string text)
        {
            var position = ToPage(_textPos.X, _textPos.Y);
            _gfx.DrawString(text, CreateFont(), new XSolidBrush(WithAlpha(_state.FillColor)), position.X, position.Y,
                XStringFormats.BaseLineLeft);
        }

        public void EndText()
        {
        }

        private XFont CreateFont()
        {
            var typeface = _state.Font.Typeface;
            string family = typeface.FontFamily.Source;
            int hash = family.LastIndexOf('#');
            if (hash >= 0)
                family = family.Substring(hash + 1);

            var style = XFontStyleEx.Regular;
            if (typeface.Weight.ToOpenTypeWeight() >= FontWeights.Bold.ToOpenTypeWeight())
                style |= XFontStyleEx.Bold;
            if (typeface.Style != FontStyles.Normal)
                style |= XFontStyleEx.Italic;

            // PDFsharp embeds every font it writes, so a font asked for as NotEmbed goes in as a
            // subset too.
            return new XFont(family, _state.FontSize, style,
                new XPdfFontOptions(PdfFontEncoding.Unicode, PdfSharp.Pdf.PdfFontEmbedding.TryComputeSubset));
        }

        /// <summary>
        /// Draws the image into the rectangle whose lower left corner is at x, y.
        /// </summary>
        public void DrawImage(double x, double y, double width, double height, PDFIndirectObject image)
        {
            _gfx.DrawImage(image.Image, x, _pageHeight - y - height, width, height);
        }

        internal void Close()
        {
            _gfx.Dispose();
        }
    }
}
