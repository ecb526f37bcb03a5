/*
 * Copies the barcode layout settings listed in CopyBarcodeInfo from one IBarcodeInfo to another,
 * overwriting each one on the target. The copied settings include bar and space widths, margins
 * and padding, text and font options, orientation, format and formula, and sizes and counts. The
 * source is only read.
 */
using Sollavo.Runtime.Calculation.Values;

using Sollavo.Core;

namespace Sollavo.Runtime.Presentation
{
    public static class IBarcodeInfoExtensions
    {
        /// <summary>
        /// The target comes first and the source second, so a call reads to.CopyBarcodeInfo(from).
        /// </summary>
        public static void CopyBarcodeInfo(this IBarcodeInfo to, IBarcodeInfo from)
        {
            to.WidePerChar = from.WidePerChar;
            to.NarrowPerChar = from.NarrowPerChar;
            to.WideBarWidth = from.WideBarWidth;
            to.NarrowBarWidth = from.NarrowBarWidth;
            to.WideSpaceWidth = from.WideSpaceWidth;
            to.NarrowSpaceWidth = from.NarrowSpaceWidth;
            to.TopMargin = from.TopMargin;
            to.BottomMargin = from.BottomMargin;
            to.PaddingLeft = from.PaddingLeft;
            to.PaddingRight = from.PaddingRight;
            to.PaddingTop = from.PaddingTop;
            to.PaddingBottom = from.PaddingBottom;
            to.ModFlags = from.ModFlags;
            to.TextVSpace = from.TextVSpace;
            to.ShowText = from.ShowText;
            to.FontName = from.FontName;
            to.FontBold = from.FontBold;
            to.FontSize = from.FontSize;
            to.TextAlignment = from.TextAlignment;
            to.Orientation = from.Orientation;
            to.ShowStartStopChar = from.ShowStartStopChar;
            to.Format = from.Format;
            to.Formula = from.Formula;
            to.Aspect = from.Aspect;
            to.ColCount = from.ColCount;
            to.Correction = from.Correction;
            to.BarHeight = from.BarHeight;
            to.TotalHeight = from.TotalHeight;
            to.TotalWidth = from.TotalWidth;
            to.CharacterDensity = from.CharacterDensity;
            to.NumBars = from.NumBars;
        }
    }
}
