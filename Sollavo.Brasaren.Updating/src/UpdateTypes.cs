/*
 * Bit flags selecting what to update. Application aliases Program, All combines Forms and Program,
 * and Latest and Corrupt are separate bits.
 */
using System;

namespace Sollavo.Brasaren.Updating
{
    [Flags]
    public enum UpdateTypes
    {
        None = 0,

        Program = 1,

        Application = Program,

        Forms = 2,

        All = Forms | Program,

        Latest = 4,

        Corrupt = 8
    }
}
