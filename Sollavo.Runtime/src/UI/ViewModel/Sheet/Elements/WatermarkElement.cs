/*
 * Sheet element that shows a text watermark taken from a laid-out watermark. The constructor
 * copies the watermark's screen rectangle, text, display and print flags, format, orientation,
 * growth flag and opacity into bindable properties, and keeps the source object for Watermark.
 * Later changes made through the setters update only this element's fields, not the source.
 */
using Sollavo.Runtime.Presentation.Layout;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    /// <summary>
    /// draw watermark for the form (eg.: SQ/No)
    /// </summary>
    public class WatermarkElement : RectangleElement
    {
        /// <summary>
        /// Readonly, so the element stays tied to the watermark it was built from.
        /// </summary>
        readonly LayedOutTextWatermark _watermark;
        public WatermarkElement(SheetViewModel viewModel, LayedOutTextWatermark watermark)
            : base(viewModel)
        {
            _watermark = watermark;
            // Assigning through the properties raises change notification for each value during
            // construction.
            Left = _watermark.ScreenRect.Left;
            Top = _watermark.ScreenRect.Top;
            Width = _watermark.ScreenRect.Width;
            Height = _watermark.ScreenRect.Height;
            Text = _watermark.Text;
            ShowOnDisplay = _watermark.ShowOnDisplay;
            ShowOnPrint = _watermark.ShowOnPrint;
            Format = watermark.Format;
            Orientation = _watermark.Orientation;
            AutoGrow = watermark.AutoGrow;
            Opacity = watermark.Opacity;
        }

        private string _text;
        private bool _showOnDisplay;
        private bool _showOnPrint;
        /// <summary>
        /// Not filled by the constructor, so it stays null until set.
        /// </summary>
        private string _sheetName;
        private Presentation.TextFormat _format;
        private double _orientation;
        private bool _autoGrow;
        /// <summary>
        /// The constructor replaces this initial 1 with the watermark's opacity.
        /// </summary>
        private double _opacity = 1;

        /// <summary>
        /// The setters in this class store the value and notify on every assignment without
        /// comparing it to the old value.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }
        public bool ShowOnDisplay
        {
            get { return _showOnDisplay; }
            set
            {
                _showOnDisplay = value;
                OnPropertyChanged("ShowOnDisplay");
            }
        }
        public bool ShowOnPrint
        {
            get { return _showOnPrint; }
            set
            {
                _showOnPrint = value;
                OnPropertyChanged("ShowOnPrint");
            }
        }
        public string SheetName {
            get { return _sheetName; }
            set {
                _sheetName = value;
                OnPropertyChanged("SheetName");
            }
        }
        public Presentation.TextFormat Format { get { return _format; } set { _format = value;
                                                                                  OnPropertyChanged("TextFormat"); } }
        public double Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                OnPropertyChanged("Orientation");
            }
        }
        public bool AutoGrow {
            get { return _autoGrow; }
            set {
                _autoGrow = value;
                OnPropertyChanged("AutoGrow");
            }
        }

        public double Opacity
        {
            get { return _opacity; }
            set {
                _opacity = value;
                OnPropertyChanged("Opacity");
            }
        }

        /// <summary>
        /// The laid-out watermark this element shows.
        /// </summary>
        public LayedOutTextWatermark Watermark
        {
            get { return _watermark; }
        }
    }
}
