/*
 * Bindable line segment for the sheet view, drawn from (X1, Y1) to (X2, Y2) with the given stroke
 * brush and thickness. The constructor places the element at Top = Left = 0, so the endpoints
 * carry all of its position.
 */
using System.Windows.Media;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public class LineGraphicElement : SheetViewModelElement
    {
        public LineGraphicElement(SheetViewModel sheet) : base(sheet)
        {
            base.Top = 0;
            base.Left = 0;
        }
        private double _x1;
        private double _y1;
        private double _x2;
        private double _y2;
        private double _strokeThickness;
        private Brush _brush;

        /// <summary>
        /// Unlike the base position setters, these raise change notification on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public double X1 { get { return _x1; } set { _x1 = value; OnPropertyChanged("X1"); } }
        public double Y1 { get { return _y1; } set { _y1 = value; OnPropertyChanged("Y1"); } }
        public double X2 { get { return _x2; } set { _x2 = value; OnPropertyChanged("X2"); } }
        public double Y2 { get { return _y2; } set { _y2 = value; OnPropertyChanged("Y2"); } }
        public double StrokeThickness { get { return _strokeThickness; } set { _strokeThickness = value; OnPropertyChanged("StrokeThickness"); } }
        public Brush Stroke { get { return _brush; } set { _brush = value; OnPropertyChanged("Stroke"); } }
    }
}
