/*
 * Exposes the capabilities of a rendering surface: what it can contain and its DPI.
 */
namespace Sollavo.Runtime.Presentation.Rendering
{
    public interface IRenderingSurface
    {
        IRenderingSurfaceCapabilities Capabilities { get; }
    }
}
