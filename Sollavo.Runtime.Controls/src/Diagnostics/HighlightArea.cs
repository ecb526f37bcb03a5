/*
 * Value object, set once in its constructor, pairing an on-screen rectangle with a colour and the
 * reference text that FindHighlights produced it for.
 */
using System.Windows;
using System.Windows.Media;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    public class HighlightArea
    {
        public HighlightArea(Rect area, Color color, string referenceText)
        {
            ReferenceText = referenceText;
            Color = color;
            Area = area;
        }

        public Rect Area { get; private set; }

        public Color Color { get; private set; }

        public string ReferenceText { get; private set; }
    }
}
