using System.Windows;
using System.Windows.Media;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.Design
{
	/// <summary>
	/// Draws a sheet's watermark element for the sheet canvas.
	/// </summary>
	public static class WatermarkRenderHelper
	{
		/// <summary>
		/// The watermark's text fitted and turned across the element's screen rectangle, drawn in
		/// the brush at the watermark's opacity; pixelSize is the text size the fitting starts
		/// from.
		/// </summary>
		public static DrawingVisual GetDrawingVisual(WatermarkElement watermark, Brush textBrush, int pixelSize)
		{
			var window = new Rect(watermark.Left, watermark.Top, watermark.Width, watermark.Height);
			var formatted = new FormattedTextWatermark(watermark.Watermark, textBrush, pixelSize, window);

			var drawingVisual = new DrawingVisual();
			using (var dc = drawingVisual.RenderOpen())
			{
				// Rotate is pushed before translate, so the translation happens inside the rotated
				// frame, as the print path draws it.
				dc.PushTransform(formatted.RotateTransform);
				dc.PushTransform(formatted.TranslateTransform);
				dc.PushOpacity(watermark.Opacity);
				dc.DrawText(formatted.FormattedText, new Point(formatted.RotateTransform.CenterX, formatted.RotateTransform.CenterY));
				dc.Pop();
				dc.Pop();
				dc.Pop();
			}
			return drawingVisual;
		}
	}
}
