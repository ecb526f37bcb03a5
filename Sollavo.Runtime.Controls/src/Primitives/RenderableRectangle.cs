using System.Windows;
using System.Windows.Media;

namespace Sollavo.Runtime.Controls.Primitives
{
    /// <summary>
    /// A renderable that occupies a rectangle and draws it with its fill and outline, if set.
    /// </summary>
    public class RenderableRectangle : RenderableObject
    {
        public Rect Rect { get; set; }

        public Brush Fill { get; set; }

        public Pen Stroke { get; set; }

        public override void Render(DrawingContext dc)
        {
            if (Visibility != Visibility.Visible)
                return;

            if (Fill != null || Stroke != null)
                dc.DrawRectangle(Fill, Stroke, Rect);
        }
    }
}
