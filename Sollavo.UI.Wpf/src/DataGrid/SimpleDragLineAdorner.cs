/*
 * Draws a translucent copy of an element's line over the reference element while the line is being
 * dragged, and nothing otherwise. Each LineDragged event stores its Data flag and invalidates the
 * visual, so OnRender redraws with the new state.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Sollavo.UI.Wpf.DataGrid
{
    public class SimpleDragLineAdorner : Adorner
    {
        public SimpleDragLineAdorner(ILineAdornedElement adornedElement)
            : base(adornedElement.ReferenceElement)
        {
            LineElement = adornedElement;
            LineElement.LineDragged += (s, e) =>
            {
                LineDragged = e.Data;
                InvalidateVisual();
            };
        }

        public bool LineDragged { get; set; }

        public ILineAdornedElement LineElement { get; private set; }

        public Line Line => LineElement.Line;

        public Point StartPoint => new Point(Line.X1, Line.Y1);

        public Point EndPoint => new Point(Line.X2, Line.Y2);

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!LineDragged)
            {
                base.OnRender(drawingContext);
                return;
            }

            // The system brush is frozen, so it must be cloned before Opacity can be set; at 0.45
            // the content underneath shows through.
            SolidColorBrush selectionBrush = SystemColors.ActiveBorderBrush.Clone();
            selectionBrush.Opacity = 0.45;

            var pen = new Pen(selectionBrush, Line.Width);
            drawingContext.DrawLine(pen, StartPoint, EndPoint);
        }
    }
}
