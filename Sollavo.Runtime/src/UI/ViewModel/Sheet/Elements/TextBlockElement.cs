/*
 * Block of text kept as an ordered list of line elements. GetLine grows the list on demand and
 * TrimLines shrinks it from the end, so existing line objects are reused.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    public class TextBlockElement : RectangleElement
    {
        public TextBlockElement(SheetViewModel sheet) : base(sheet)
        {
            Lines = new ObservableCollection<TextLineElement>();
        }

        public Rect TextClipRect { get; set; }

        public ObservableCollection<TextLineElement> Lines { get; private set; }

        /// <summary>
        /// Adds empty lines until the index exists: with one line, GetLine(3) adds three and
        /// returns the fourth.
        /// </summary>
        public TextLineElement GetLine(int lineNum)
        {
            while (lineNum >= Lines.Count)
            {
                Lines.Add(new TextLineElement(Sheet));
            }
            return Lines[lineNum];
        }

        public void TrimLines(int lineNum)
        {
            while (Lines.Count > lineNum)
            {
                Lines.RemoveAt(Lines.Count - 1);
            }
        }
    }
}
