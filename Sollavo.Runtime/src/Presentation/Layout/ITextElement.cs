/*
 * A graphic element that holds a text string with its format and integer position.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ITextElement : IGraphicElement
    {
        string Text { get; }
        TextFormat Format { get; }
        PointInt Position { get; }
    }
}
