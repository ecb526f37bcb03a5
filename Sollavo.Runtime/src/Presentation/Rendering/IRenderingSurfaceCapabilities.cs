/*
 * Reports which element kinds a rendering surface can contain, as combinable flags, together with
 * its DPI.
 */
using System;

namespace Sollavo.Runtime.Presentation.Rendering
{
    public interface IRenderingSurfaceCapabilities
    {
        RenderingSurfaceCanContain CanContain { get; }
        int Dpi { get; }
    }

    /// <summary>
    /// The values are powers of two, so Lines | Text is 1 + 4 = 5.
    /// </summary>
    [Flags]
    public enum RenderingSurfaceCanContain
    {
        Lines = 1,
        StyledLines = 2,
        Text = 4,
        TextInput = 8
    }
}
