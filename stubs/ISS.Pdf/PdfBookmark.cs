// A stand-in for ISS.Pdf's PdfBookmark and PdfDestination (no registry serves ISS.Pdf), over
// PDFsharp's document outline.
using PdfSharp.Pdf;

namespace ISS.Pdf
{
    /// <summary>
    /// An entry of the document outline. The one made without a parent is the outline's root;
    /// the others are added under their parent as they are made.
    /// </summary>
    public class PdfBookmark
    {
        private readonly PdfOutlineCollection _children;
        private readonly PdfOutline _outline;

        public PdfBookmark(PdfDocument document, PdfBookmark parent, bool open)
        {
            if (parent == null)
            {
                _children = document.Inner.Outlines;
                return;
            }

            _outline = new PdfOutline { Opened = open };
            parent._children.Add(_outline);
            _children = _outline.Outlines;
        }

        public string Title
        {
            get { return _outline == null ? null : _outline.Title; }
            set { _outline.Title = value; }
        }

        public PdfDestination Destination
        {
            set
            {
                _outline.DestinationPage = value.Page.Inner;
                _outline.PageDestinationType = value.Type;
                _outline.Top = value.Top;
            }
        }
    }

    /// <summary>
    /// A place in the document a bookmark leads to.
    /// </summary>
    public class PdfDestination
    {
        private PdfDestination(PdfPage page, PdfPageDestinationType type, double top)
        {
            Page = page;
            Type = type;
            Top = top;
        }

        internal PdfPage Page { get; private set; }
        internal PdfPageDestinationType Type { get; private set; }
        internal double Top { get; private set; }

        /// <summary>
        /// Shows the page fitted to the window's width with <paramref name="top"/> (PDF points from
        /// the bottom of the page) at the top of the window.
        /// </summary>
        public static PdfDestination CreateDestinationFitPageHorizontal(PdfDocument document, PdfPage page, double top)
        {
            return new PdfDestination(page, PdfPageDestinationType.FitH, top);
        }
    }
}
