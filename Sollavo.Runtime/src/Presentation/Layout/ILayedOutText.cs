/*
 * Settable layout state for a block of text: merge, wrap and OCR alignment flags, main and
 * alternative text rectangles, a horizontal center, alignments, the formatted text and its
 * measured block. Screen-space members use integers (RectInt, int), while their model-space
 * counterparts use RectDimension and Dimension.
 */
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ILayedOutText
    {
        bool IsMerged { get; set; }
        bool WordWrap { get; set; }
        bool OcrAlignment { get; set; }

        RectInt TextRect { get; set; }
        RectInt AltTextRect { get; set; }

        RectDimension ModelDimensions { get; set; }
        RectDimension ModelTextRect { get; set; }
        RectDimension AltModelTextRect { get; set; }

        int TextHorizontalCenter { get; set; }
        Dimension ModelTextHorizontalCenter { get; set; }

        HorizontalAlignment HorizontalAlignment { get; set; }
        VerticalAlignment VerticalAlignment { get; set; }

        IFormattedText FormattedText { get; }

        TextBlockWithMetrics BlockWithMetrics { get; set; }
    }
}
