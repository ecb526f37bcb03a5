/*
 * Orders cell formats field by field and returns the first non-zero comparison in a fixed
 * sequence. The sequence is horizontal alignment, word wrap, OCR alignment, vertical alignment,
 * pattern background and foreground colors, pattern style, then the left, right, top and bottom
 * borders, and finally the print-background flag. Reordering the checks changes the sort order of
 * anything sorted with this comparer.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation
{
    public class CellFormatComparer : IComparer<ICellFormat>
    {
        public static readonly CellFormatComparer Default = new CellFormatComparer();

        public int Compare(ICellFormat x, ICellFormat y)
        {
            // The same reference, including two nulls, gives 0 without reading any field.
            if (x == y)
            {
                return 0;
            }

            int result = x.HorizontalAlignment.CompareTo(y.HorizontalAlignment);
            if (result != 0)
            {
                return result;
            }

            result = x.WordWrap.CompareTo(y.WordWrap);
            if (result != 0)
            {
                return result;
            }

            result = x.OcrAlignment.CompareTo(y.OcrAlignment);
            if (result != 0)
            {
                return result;
            }

            result = x.VerticalAlignment.CompareTo(y.VerticalAlignment);
            if (result != 0)
            {
                return result;
            }

            result = x.PatternBackgroundColor.CompareTo(y.PatternBackgroundColor);
            if (result != 0)
            {
                return result;
            }

            result = x.PatternForegroundColor.CompareTo(y.PatternForegroundColor);
            if (result != 0)
            {
                return result;
            }

            result = x.PatternStyle.CompareTo(y.PatternStyle);
            if (result != 0)
            {
                return result;
            }

            // For CellBorder instances the border comparisons order by style, then by color.
            result = x.LeftBorder.CompareTo(y.LeftBorder);
            if (result != 0)
            {
                return result;
            }

            result = x.RightBorder.CompareTo(y.RightBorder);
            if (result != 0)
            {
                return result;
            }

            result = x.TopBorder.CompareTo(y.TopBorder);
            if (result != 0)
            {
                return result;
            }

            result = x.BottomBorder.CompareTo(y.BottomBorder);
            if (result != 0)
            {
                return result;
            }

            result = x.IgnoreBackgroundForPrint.CompareTo(y.IgnoreBackgroundForPrint);
            return result;
        }
    }
}
