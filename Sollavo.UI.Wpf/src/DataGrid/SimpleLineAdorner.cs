/*
 * Draws a line with a border, a fill and a column of grip dots at the coordinates of an element's
 * Line. It redraws whenever that element raises LineChanged.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Sollavo.UI.Wpf.DataGrid
{
    public class SimpleLineAdorner : Adorner
    {
        public SimpleLineAdorner(ILineAdornedElement adornedElement)
            : base(adornedElement.ReferenceElement)
        {
            LineElement = adornedElement;
            LineElement.LineChanged += (s, e) => InvalidateVisual();
        }

        public ILineAdornedElement LineElement { get; private set; }

        public Line Line => LineElement.Line;

        public Point StartPoint => new Point(Line.X1, Line.Y1);

        public Point EndPoint => new Point(Line.X2, Line.Y2);

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The border pen is one unit wider than the fill, and each line is shifted right by
            // half its pen width plus one. With Width 2, the border is 3 wide centred at X+2.5 and
            // the fill is 2 wide centred at X+2. Both start at X+1, so the border shows only as
            // one unit to the right of the fill.
            double penWidth = Line.Width + 1;
            double halfPenWidth = penWidth / 2 + 1;

            Point startPoint = new Point(StartPoint.X + halfPenWidth, StartPoint.Y);
            Point endPoint = new Point(EndPoint.X + halfPenWidth, EndPoint.Y);

            var borderPen = new Pen(LineElement.LineBorderBrush, penWidth);

            drawingContext.DrawLine(borderPen, startPoint, endPoint);

            penWidth = Line.Width;
            halfPenWidth = penWidth / 2 + 1;
            startPoint = new Point(StartPoint.X + halfPenWidth, StartPoint.Y);
            endPoint = new Point(EndPoint.X + halfPenWidth, EndPoint.Y);

            var backgroundPen = new Pen(LineElement.LineBackgroundBrush, penWidth);

            drawingContext.DrawLine(backgroundPen, startPoint, endPoint);

            //Draw drag grip
            backgroundPen = new Pen(LineElement.LineGripBrush, 1);
            // Five dots run down from the fill's start: a 1x1 dot at Y+3, three 1.3x1.3 dots at
            // Y+6.3, Y+9.6 and Y+12.9, and a 1x1 dot at Y+16.2. Each is filled with
            // ControlDarkBrush and outlined by a 1-wide pen of the grip brush.
            var dotRect = new Rect(new Point(startPoint.X, startPoint.Y + 3), new Size(1, 1));
            drawingContext.DrawRectangle(SystemColors.ControlDarkBrush, backgroundPen, dotRect);
            dotRect.Width = 1.3;
            dotRect.Height = 1.3;
            dotRect.Y += 3.3;
            drawingContext.DrawRectangle(SystemColors.ControlDarkBrush, backgroundPen, dotRect);
            dotRect.Y += 3.3;
            drawingContext.DrawRectangle(SystemColors.ControlDarkBrush, backgroundPen, dotRect);
            dotRect.Y += 3.3;
            drawingContext.DrawRectangle(SystemColors.ControlDarkBrush, backgroundPen, dotRect);
            dotRect.Width = 1;
            dotRect.Height = 1;
            dotRect.Y += 3.3;
            drawingContext.DrawRectangle(SystemColors.ControlDarkBrush, backgroundPen, dotRect);
        }
    }
}
