/*
 * Plain data holder pairing a color with a rectangle in model units and its device-pixel
 * counterpart.
 */
using System.Windows;
using System.Windows.Media;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
  public class LayedOutRectangle : ILayedOutRectangle
  {
    public Color Color { get; set; }
    public RectDimension ModelRect { get; set; }
    public RectInt ScreenRect { get; set; }
  }
}
