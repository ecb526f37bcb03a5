namespace Sollavo.Runtime.Presentation.Layout
{
    /// <summary>
    /// Represents a graphic object that has been laid out.
    /// </summary>
    public abstract class LayedOutGraphic
    {
        /// <summary>
        /// Holds the presentation graphic this layout was created from; the reference cannot be
        /// changed later.
        /// </summary>
        protected LayedOutGraphic(IGraphic graphic)
        {
            Graphic = graphic;
        }

        /// <summary>
        /// Gets the associated presentation object
        /// </summary>
        public IGraphic Graphic { get; private set; }
    }
}
