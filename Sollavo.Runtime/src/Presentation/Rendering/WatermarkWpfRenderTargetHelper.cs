/*
 * Draws a text watermark into a WPF DrawingContext, rotated and translated as its formatted form
 * dictates and optionally faded by its opacity.
 */
using System.Windows;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation.Layout;
using Color = Sollavo.Runtime.Presentation.Color;

namespace Sollavo.Runtime.Presentation.Rendering
{
    public static class WatermarkWpfRenderTargetHelper
    {
        /// <summary>
        /// Derives the text size in pixels from the watermark's vertical DPI and the brush from
        /// GetBrushBlendedAlpha against white. By default this overload draws without the opacity
        /// layer.
        /// </summary>
        public static void DrawWatermark(LayedOutTextWatermark watermark, DrawingContext dc, bool useOpacity = false)
        {
            var pixelScale = PixelScale.Create(watermark.VerticalDpi, 1);
            var modelBrush = watermark.Format.TextColor.GetBrushBlendedAlpha(Color.White);
            int modelTextSize = pixelScale.DimensionToPixels(watermark.Format.Size);

            DrawWatermark(watermark, modelBrush, modelTextSize, dc, useOpacity);
        }

        public static void DrawWatermark(LayedOutTextWatermark watermark, Brush brush, int modelTextSize, DrawingContext dc, bool useOpacity = true)
        {
            var formattedWatermark = new FormattedTextWatermark(watermark, brush, modelTextSize, watermark.Window);
            // Each push is undone by a matching Pop below in reverse order, so the context's stack
            // ends as it started.
            dc.PushTransform(formattedWatermark.RotateTransform);
            dc.PushTransform(formattedWatermark.TranslateTransform);
            if (useOpacity)
            {
                dc.PushOpacity(watermark.Opacity);
            }
            dc.DrawText(formattedWatermark.FormattedText, new Point(formattedWatermark.RotateTransform.CenterX, formattedWatermark.RotateTransform.CenterY));
            if (useOpacity)
            {
                dc.Pop();
            }
            dc.Pop();
            dc.Pop();
        }
    }
}
