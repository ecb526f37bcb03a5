/*
 * A text graphic that adds a sheet rectangle and a sheet-assigned id to FormattedText;
 * SheetUniqueId combines that id with special kind 3.
 */
using System.Diagnostics;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Standard
{
    [DebuggerDisplay("Text: {Text}")]
    internal class TextPresentation: FormattedText, ITextGraphic
    {
        public TextPresentation(int id)
        {
            Id = id;
        }

        public RectDimension Position { get; set; }

        public GraphicType GraphicType
        {
            get { return GraphicType.Text; }
        }

        public ViewPosId SheetUniqueId => ViewPosId.CreateSpecial(3, Id, 1);

        /// <summary>
        /// Set only by the constructor, from the counter of the sheet that creates it.
        /// </summary>
        public int Id { get; private set; }
    }
}
