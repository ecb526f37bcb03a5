using System.Windows;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    /// <summary>
    /// contains the element which width need to be calculated 
    /// so the final size of the line will be modified
    /// 
    /// to display the indent text
    /// </summary>
    public class TextChunkElement : RectangleElement
    {
        public TextChunkElement(SheetViewModel sheet)
            : base(sheet)
        {
        }

        private TextFormat _format;

        private string _text;
        /// <summary>
        /// add Text property for each value container element
        /// </summary>
        public string Text { get { return _text; } set { _text = value; OnPropertyChanged("Text"); } }
        /// <summary>
        /// TextX and TextY are separate from the inherited Left and Top, so the text has its own
        /// position within the chunk's rectangle.
        /// </summary>
        private double _textX;
        /// <summary>
        /// add TextX position for value container element
        /// </summary>
        public double TextX { get { return _textX; } set { _textX = value; OnPropertyChanged("TextX"); } }
        private double _textY;
        /// <summary>
        /// add TextY position for value container element
        /// </summary>
        public double TextY { get { return _textY; } set { _textY = value; OnPropertyChanged("TextY"); } }

        /// <summary>
        /// Like Text, TextX and TextY, this setter notifies on every assignment, even with an
        /// unchanged value.
        /// </summary>
        public TextFormat Format { get { return _format; } set { _format = value; OnPropertyChanged("Format"); } }
    }
}
