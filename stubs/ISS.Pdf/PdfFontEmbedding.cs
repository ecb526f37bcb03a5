// A stand-in for ISS.Pdf's PdfFontEmbedding (no registry serves ISS.Pdf).
namespace ISS.Pdf
{
    /// <summary>
    /// Whether a TrueType font goes into the PDF as a subset of the glyphs used or is only named.
    /// </summary>
    public enum PdfFontEmbedding
    {
        NotEmbed,
        EmbedTrueTypeSubset
    }
}
