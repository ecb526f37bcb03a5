// A stand-in for ISS.Pdf's PDFIndirectObject (no registry serves ISS.Pdf): a font or an image
// made once by the document and referred to from its pages.
using System.Windows.Media;
using PdfSharp.Drawing;

namespace ISS.Pdf
{
    public class PDFIndirectObject
    {
        internal PDFIndirectObject(Typeface typeface, PdfFontEmbedding embedding)
        {
            Typeface = typeface;
        }

        internal PDFIndirectObject(XImage image)
        {
            Image = image;
        }

        internal Typeface Typeface { get; private set; }

        internal XImage Image { get; private set; }
    }
}
