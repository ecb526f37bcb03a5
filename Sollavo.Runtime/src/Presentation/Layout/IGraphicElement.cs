/*
 * The common read-only shape of a graphic element: its id, its kind, its stacking order, a
 * static-content flag, its bounding rectangle and its selection state.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface IGraphicElement
    {
        int Id { get; }
        GraphicElementType ElementType { get; }
        int ZOrder { get; }
        bool IsStaticContent { get; }
        RectInt BoundingRect { get; }
        SelectionState SelectionState { get; }
    }
}
