/*
 * Holds the position, size, text and index of one sheet header for data binding, raising a change
 * notification only when a setter receives a different value. Visibility is derived from the size,
 * so the Width and Height setters also announce IsVisible.
 */
using Sollavo.Core.Model;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    public class HeaderViewModel : ViewModelBase
    {
        private double _width;
        private double _height;
        private string _text;
        private double _left;
        private double _top;
        private int _index;

        public double Left
        {
            get { return _left; }
            set
            {
                if (_left != value)
                {
                    _left = value;
                    OnPropertyChanged("Left");
                }
            }
        }

        public double Top
        {
            get { return _top; }
            set
            {
                if (_top != value)
                {
                    _top = value;
                    OnPropertyChanged("Top");
                }
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    OnPropertyChanged("Width");
                    // IsVisible has no setter of its own, so its binding is refreshed from here
                    // and from the Height setter.
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    OnPropertyChanged("Height");
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // String inequality compares by value, so assigning an equal string raises
                // nothing.
                if (_text != value)
                {
                    _text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        public int Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    OnPropertyChanged("Index");
                }
            }
        }

        public bool IsVisible
        {
            // True only when both sides are positive: width 64 with height 0 gives false, as does
            // any negative size.
            get { return _width > 0 && _height > 0; }
        }
    }
}
