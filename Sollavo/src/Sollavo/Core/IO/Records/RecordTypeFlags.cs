using System;

namespace Sollavo.Core.IO.Records
{
    /// <summary>
    /// Each value is a single bit so they can be combined; None is zero.
    /// </summary>
    [Flags]
    /// <summary>
    /// Record type flags
    /// </summary>
    public enum RecordTypeFlags : int
    {
        None            = 0,

        SingleType      = 1 << 0,
        MultipleTypes   = 1 << 1,
    }

}
