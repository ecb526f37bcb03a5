/*
 * Base for laid-out graphic elements, carrying an id, a z-order and a selection state, while
 * subclasses supply bounds and element type.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// Represents a laid-out graphic element
    /// </summary>
    public abstract class GraphicElementBase : IGraphicElement
    {
        // Unique identifier
        public int Id { get; set; }

        // Z-level
        public int ZOrder { get; set; }

        public SelectionState SelectionState { get; set; }

        public abstract RectInt BoundingRect { get; }
        public abstract GraphicElementType ElementType { get; }
        /// <summary>
        /// Reading this property always throws NotSupportedException.
        /// </summary>
        public bool IsStaticContent
        {
            get { throw new System.NotSupportedException(); }
        }
    }
}
