/*
 * Target for static rendering of a sheet. BeginSheet and EndSheet frame a sheet, with nested begin
 * and end pairs for a text block and a text line. Rectangles, lines, watermarks, graphics and
 * barcodes are drawn with one call each, while text chunks are first processed and then drawn one
 * chunk at a time inside a line. The target also supplies its text metrics calculator, its layout
 * coordinates and whether text is placed by baseline.
 */
using System.Collections.Generic;
using System.Windows;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Presentation.Rendering
{
    public interface IStaticRenderTarget
    {
        bool UseTextBaseline { get; }
        ILayoutTargetCoordinates TargetCoordinates { get; }

        ITextMetricCalculator GetTextMetricsCalculator();

        void BeginSheet(IViewportMapping viewportMapping);

        /// <summary>
        /// Both fill overloads take the target rectangle and the model rectangle, so the target has
        /// both spaces. They differ only in filling with a color or with a brush.
        /// </summary>
        void FillRectangle(Rect targetRect, RectDimension modelRect, Color color);
        void FillRectangle(Rect targetRect, RectDimension modelRect, System.Windows.Media.Brush brush);
        void DrawLine(Color color, double width, Point start, Point end);
        void DrawWatermarks(LayedOutTextWatermark watermark);

        IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks);
        /// <summary>
        /// This overload also passes autosize attributes for the chunks.
        /// </summary>
        IEnumerable<ProcessedTextChunk> ProcessTextChunks(IEnumerable<LayedOutTextChunk> chunks, AutosizeTextAttributes autosizeAttributes);

        void BeginTextBlock(RectInt targetClipRect, RectDimension modelClipRect);
        void BeginTextLine();
        void DrawTextChunk(ProcessedTextChunk chunk);
        void EndTextLine();
        void EndTextBlock();

        void DrawGraphic(Rect targetRect, LayedOutGraphic graphic);
        void DrawBarcode(BarcodeElement barcode);

        void EndSheet();
    }
}
