/*
 * A static render target that also takes direct WPF drawing calls for text, geometry, rectangles
 * and bitmaps. Clip, transform and opacity are pushed and popped in the style of a WPF
 * DrawingContext, and PopAllAndClearState unwinds them in one call.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Sollavo.Runtime.Presentation.Rendering
{
    public interface IDirectDrawRendererTarget : IStaticRenderTarget
    {
        void DrawText(string text, TextFormat textFormat, Point origin);
        void DrawGeometry(Brush brush, Pen pen, Geometry geometry);
        void DrawRectangle(Brush brush, Pen pen, Rect rectangle);
        void DrawGraphic(Rect targetRect, BitmapSource source);
        void PushClip(Geometry clipGeometry);
        void PushTransform(Transform transform);
        void PushOpacity(double opacity);
        void Pop();
        void PopAllAndClearState();
    }
}
