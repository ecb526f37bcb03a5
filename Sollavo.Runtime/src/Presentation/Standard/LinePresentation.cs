using System.Windows.Media;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Standard
{
    /// <summary>
    /// Defines a graphic line.
    /// </summary>
    internal class LinePresentation : ILineGraphic
    {
        /// <summary>
        /// New lines are 1 WPF unit wide and black; From and To stay at their default values until
        /// set.
        /// </summary>
        public LinePresentation(int id)
        {
            Width = DefaultWidth;
            Color = DefaultColor;
            Id = id;
        }

        public GraphicType GraphicType {get { return GraphicType.Line; }}
        /// <summary>
        /// Uses the same tag and id scheme as image graphics, so line and image ids share one
        /// space.
        /// </summary>
        public ViewPosId SheetUniqueId { get { return ViewPosId.CreateSpecial((int) SpecialPageUniqueTag.GraphicPresentation, Id, 0); } }
        public int Id { get; private set; }  // xml comment missing 'Id'
        public PointDimension From { get; set; } // xml comment missing 'From'
        public PointDimension To { get; set; }  // xml comment missing 'To'
        public Dimension Width { get; set; }  // xml comment missing 'Width'
        public Color Color { get; set; }
        private static readonly Dimension DefaultWidth = Dimension.FromWpf(1);
        private static readonly Color DefaultColor = System.Windows.Media.Colors.Black.ToRuntimePresentationColor();
    }
}
