/*
 * Holds barcode settings and a formatted barcode for the presentation layer. BarcodeInfo is a
 * plain bag of read-write properties implementing IBarcodeInfo: integer counts and codes,
 * Dimension sizes for bars, spaces, margins, padding and text, font choices and a formula string,
 * with no logic or validation of its own. BarcodePresentation pairs a bound item's uniform id with
 * a BarcodeProfessional instance, and nothing here links the two classes.
 */
using System.Windows;
using Neodynamic.SDK.Barcode;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Presentation
{
    /// <summary>
    /// Every property is an auto-property with no default set, so reference-typed values start as
    /// null and numbers and flags start at zero or false until a caller fills them.
    /// </summary>
    public class BarcodeInfo : IBarcodeInfo
    {
        public int WidePerChar { get; set; }
        public int NarrowPerChar { get; set; }
        public Dimension WideBarWidth { get; set; }
        public Dimension NarrowBarWidth { get; set; }
        public Dimension WideSpaceWidth { get; set; }
        public Dimension NarrowSpaceWidth { get; set; }
        public Dimension TopMargin { get; set; }
        public Dimension BottomMargin { get; set; }
        public Dimension PaddingLeft { get; set; }
        public Dimension PaddingRight { get; set; }
        public Dimension PaddingTop { get; set; }
        public Dimension PaddingBottom { get; set; }
        public int ModFlags { get; set; }
        public Dimension TextVSpace { get; set; }
        public bool ShowText { get; set; }
        public string FontName { get; set; }

        public bool FontBold { get; set; }
        public Dimension FontSize { get; set; }
        public int TextAlignment { get; set; }
        public int Orientation { get; set; }
        public bool ShowStartStopChar { get; set; }
        public int Format { get; set; }
        public string Formula { get; set; }
        public int Aspect { get; set; }
        public int ColCount { get; set; }
        public int Correction { get; set; }
        public Dimension BarHeight { get; set; }
        public Dimension TotalHeight { get; set; }
        public Dimension TotalWidth { get; set; }
        public Dimension CharacterDensity { get; set; }
        public Dimension NumBars { get; set; }
    }

    public class BarcodePresentation
    {
        public IUniformId BoundItem { get; set; }
        public BarcodeProfessional FormattedBarcode { get; set; }
    }

}
