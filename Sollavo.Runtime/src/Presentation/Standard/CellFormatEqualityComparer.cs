/*
 * Defines the equality that CellFormatCache uses to find an already stored format, comparing every
 * formatting property except Index.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// Equality used for deduplication. Borders must be the same instances, and
    /// IgnoreBackgroundForPrint is compared.
    /// </summary>
    public class CellFormatEqualityComparer : IEqualityComparer<ICellFormat>
    {
        public bool Equals(ICellFormat x, ICellFormat y)
        {
            // Pattern colors count only when a pattern is set, so two formats with PatternStyle
            // None but different colors are equal.
            return ReferenceEquals(x.BottomBorder, y.BottomBorder)
                &&
                ReferenceEquals(x.TopBorder, y.TopBorder)
                &&
                ReferenceEquals(x.LeftBorder, y.LeftBorder)
                &&
                ReferenceEquals(x.RightBorder, y.RightBorder)
                &&
                x.PatternStyle == y.PatternStyle
                &&
                (x.PatternStyle == CellPatternStyle.None
                 || (
                     x.PatternForegroundColor == y.PatternForegroundColor
                     && x.PatternBackgroundColor == y.PatternBackgroundColor
                     )
                )
                &&
                x.HorizontalAlignment == y.HorizontalAlignment
                &&
                x.VerticalAlignment == y.VerticalAlignment
                &&
                x.WordWrap == y.WordWrap
                &&
                x.OcrAlignment == y.OcrAlignment
                &&
                x.IgnoreBackgroundForPrint == y.IgnoreBackgroundForPrint;
        }

        /// <summary>
        /// For the dictionary to work, ComputeHashCode must give the same value for any two formats
        /// Equals accepts, including None-pattern formats whose colors differ.
        /// </summary>
        public int GetHashCode(ICellFormat obj)
        {
            return obj.ComputeHashCode();
        }
    }
}
