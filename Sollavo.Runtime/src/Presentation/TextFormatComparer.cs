/*
 * Orders text formats by family, then italic, underline, strikethrough, stretch, weight, size and
 * finally color, returning at the first difference; null sorts before any instance.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation
{
    public class TextFormatComparer : IComparer<TextFormat>
    {
        public static readonly TextFormatComparer Default = new TextFormatComparer();

        public int Compare(TextFormat x, TextFormat y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            // string.CompareTo is culture-sensitive, so family order follows the current culture;
            // a format in Arial sorts before one in Calibri whatever their sizes.
            int fontFamilyComp = x.Family.CompareTo(y.Family);
            if (fontFamilyComp != 0)
                return fontFamilyComp;
            // bool.CompareTo puts false before true, so a non-italic format sorts before an italic
            // one of the same family.
            int italicComp = x.Italic.CompareTo(y.Italic);
            if (italicComp != 0)
                return italicComp;
            int underlineComp = x.Underline.CompareTo(y.Underline);
            if (underlineComp != 0)
                return underlineComp;
            int strikethroughComp = x.Strikethrough.CompareTo(y.Strikethrough);
            if (strikethroughComp != 0)
                return strikethroughComp;
            int stretchComp = x.Stretch.CompareTo(y.Stretch);
            if (stretchComp != 0)
                return stretchComp;
            int weightComp = x.Weight.CompareTo(y.Weight);
            if (weightComp != 0)
                return weightComp;
            int sizeComp = x.Size.CompareTo(y.Size);
            if (sizeComp != 0)
                return sizeComp;
            return x.TextColor.CompareTo(y.TextColor);
        }
    }
}
