/*
 * A graphic element that is an integer rectangle filled with a single WPF color.
 */
using System.Windows.Media;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface IFilledRectangleElement : IGraphicElement
    {
        RectInt Rectangle { get; }
        Color FillColor { get; }
    }
}
