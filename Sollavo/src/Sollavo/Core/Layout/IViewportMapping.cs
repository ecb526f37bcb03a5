/*
 * Links a rectangle in model units to the integer device rectangle it is shown in.
 */
namespace Sollavo.Core.Layout
{
    public interface IViewportMapping
    {
        RectDimension ModelViewport { get; }
        RectInt DeviceViewport { get; }
    }
}
