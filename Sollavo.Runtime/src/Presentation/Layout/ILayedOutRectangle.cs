/*
 * A rectangle after layout, keeping its color together with its model-space rectangle and its
 * integer screen rectangle, all settable.
 */
using System.Windows;
using System.Windows.Media;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface ILayedOutRectangle
    {
        Color Color { get; set; }
        RectDimension ModelRect { get; set; }
        RectInt ScreenRect { get; set; }
    }
}
