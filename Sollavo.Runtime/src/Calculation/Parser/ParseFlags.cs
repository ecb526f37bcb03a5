/*
 * Bit flags for parsing, which combine because each option takes its own bit.
 */
using System;

namespace Sollavo.Runtime.Calculation.Parser
{
    [Flags]
    public enum ParseFlags
    {
        Default = 0,
        AllowTypeCode = 1 << 0,
        AllowSliceRange = 1 << 1
    }
}
