/*
 * Bit flags for print area settings, combined with bitwise OR. Every value is a distinct power of
 * two and None is zero, so Landscape | FitPages is 16 + 32 = 48.
 */
using System;

namespace Sollavo.Runtime.Presentation
{
    [Flags]
    public enum PrintAreaOptions
    {
        None = 0,
        GridLines = 1,
        LeftToRight = 2,
        CenterVertical = 4,
        CenterHorizontal = 8,
        Landscape = 16,
        FitPages = 32,
        Gridlines = 0x40,
        BlackAndWhite = 0x80,
        RowHeadings = 0x100,
        ColHeadings = 0x200,
        AutoPageNumber = 0x400,
        TransposePage = 0x800,
        Horizontal = 0x1000,
        Vertical = 0x2000,
        DynamicSize = 0x4000
    }
}
