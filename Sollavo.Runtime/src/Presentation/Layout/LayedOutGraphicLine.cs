/*
 * Holds a laid-out line graphic as a device-space segment from From to To, with a stroke width and
 * a color.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
  public class LayedOutGraphicLine : LayedOutGraphic
  {
    public LayedOutGraphicLine( IGraphic graphic ) : base( graphic )
    {
    }

    public PointInt From { get; set; }
    public PointInt To { get; set; }

    public double Width { get; set; }
    public System.Windows.Media.Color Color { get; set; }
  }
}
