/*
 * Adds a size to the positioned sheet element and a hit test over the resulting box. Width and
 * Height raise change notification only when the value actually changes.
 */
using System.Windows;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public class RectangleElement : SheetViewModelElement
    {
        public RectangleElement(SheetViewModel sheet) : base(sheet) { }

        private double _height;
        private double _width;

        /// <summary>
        /// add width in each value container
        /// </summary>
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                    return;
                _width = value;
                OnPropertyChanged("Width");
            }
        }
        /// <summary>
        /// add height in each value container
        /// </summary>
        public double Height
        {
            get { return _height; }
            set
            {
                if (_height == value)
                    return;
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Edges count as inside: with Left 10 and Width 5, an X of 10 or 15 hits and 15.5 misses.
        /// A negative size matches no point.
        /// </summary>
        public virtual bool Contains(Point pt)
        {
            return pt.X >= Left &&
                pt.Y >= Top &&
                pt.X <= (Left + Width) &&
                pt.Y <= (Top + Height);
        }
    }
}
