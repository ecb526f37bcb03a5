/*
 * Exposes SequentialGuid.NewSequentialGuid through a static NewSequential entry point.
 */
using System;

namespace SOLLAVO.Core.Utilities
{
    public class UUID
    {
        public static Guid NewSequential()
        {
            return SequentialGuid.NewSequentialGuid();
        }
    }
}
