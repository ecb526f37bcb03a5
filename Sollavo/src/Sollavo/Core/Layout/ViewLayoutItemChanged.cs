/*
 * Flags for what changed in a layout; ViewportMapping is 3, the Scale and ModelViewport bits
 * together.
 */
using System;

namespace Sollavo.Core.Layout
{
    [Flags]
    public enum ViewLayoutItemChanged
    {
        None = 0,
        Scale = 1 << 0,
        ModelViewport = 1 << 1,
        ViewportMapping = 3,
    }
}
