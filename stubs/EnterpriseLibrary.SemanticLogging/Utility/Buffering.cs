// A stand-in for the buffering defaults of EnterpriseLibrary.SemanticLogging, which no registry here serves.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Utility
{
    /// <summary>
    /// Defaults for buffered sinks.
    /// </summary>
    public static class Buffering
    {
        /// <summary>How long a buffered sink waits before it publishes what it holds.</summary>
        public static readonly TimeSpan DefaultBufferingInterval = TimeSpan.FromSeconds(30);

        /// <summary>How many entries make a buffered sink publish at once.</summary>
        public const int DefaultBufferingCount = 1000;

        /// <summary>How many entries a buffered sink holds at most.</summary>
        public const int DefaultMaxBufferSize = 30000;
    }
}
